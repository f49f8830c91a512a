using System;

namespace Agilent.MassSpectrometry.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.MassSpectrometry.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Coelution Chromatogram.
        /// </summary>
        internal static string CoelutionPlotTitle {
            get {
                return ResourceManager.GetString("CoelutionPlotTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deconvoluted Heavy chain Zoomed-in Spectrum.
        /// </summary>
        internal static string DeconvHeavyChainZoomedSpectrum {
            get {
                return ResourceManager.GetString("DeconvHeavyChainZoomedSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deconvoluted Light chain Zoomed-in Spectrum.
        /// </summary>
        internal static string DeconvLightChainZoomedSpectrum {
            get {
                return ResourceManager.GetString("DeconvLightChainZoomedSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deconvoluted Most Abundant Zoomed-In Spectrum.
        /// </summary>
        internal static string DeconvMostAbundantZoomedInSpectrum {
            get {
                return ResourceManager.GetString("DeconvMostAbundantZoomedInSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deconvoluted Full Range Spectrum.
        /// </summary>
        internal static string DeconvolutedFullRangeSpectrum {
            get {
                return ResourceManager.GetString("DeconvolutedFullRangeSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deconvoluted Zoomed-in Spectrum.
        /// </summary>
        internal static string DeconvZoomedInSpectrum {
            get {
                return ResourceManager.GetString("DeconvZoomedInSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delay Time (min):.
        /// </summary>
        internal static string DelayTime {
            get {
                return ResourceManager.GetString("DelayTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Factory Installed.
        /// </summary>
        internal static string FactoryInstalledMethod {
            get {
                return ResourceManager.GetString("FactoryInstalledMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False.
        /// </summary>
        internal static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method has unsaved changes..
        /// </summary>
        internal static string MethodHasUnsavedChanges {
            get {
                return ResourceManager.GetString("MethodHasUnsavedChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MFE MS Full Range Spectrum.
        /// </summary>
        internal static string MFEMSFullRangeSpectrum {
            get {
                return ResourceManager.GetString("MFEMSFullRangeSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MFE MS Zoomed-in Spectrum.
        /// </summary>
        internal static string MFEMSZoomedInSpectrum {
            get {
                return ResourceManager.GetString("MFEMSZoomedInSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min-to-Max.
        /// </summary>
        internal static string Min_to_Max {
            get {
                return ResourceManager.GetString("Min_to_Max", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modifier:.
        /// </summary>
        internal static string Modifier {
            get {
                return ResourceManager.GetString("Modifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MS Full Range Spectrum.
        /// </summary>
        internal static string MSFullRangeSpectrum {
            get {
                return ResourceManager.GetString("MSFullRangeSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MS/MS Spectrum.
        /// </summary>
        internal static string MSMSSpectrum {
            get {
                return ResourceManager.GetString("MSMSSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MS Zoomed-in Spectrum.
        /// </summary>
        internal static string MSZoomedInSpectrum {
            get {
                return ResourceManager.GetString("MSZoomedInSpectrum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ­None.
        /// </summary>
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overlaid Chromatograms.
        /// </summary>
        internal static string NormalizedOverlaidChromTitle {
            get {
                return ResourceManager.GetString("NormalizedOverlaidChromTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overlaid Deconvoluted Spectra.
        /// </summary>
        internal static string OverlaidDeconvolutionTitle {
            get {
                return ResourceManager.GetString("OverlaidDeconvolutionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Peak {0} in {1}.
        /// </summary>
        internal static string Peak_0_In_1 {
            get {
                return ResourceManager.GetString("Peak_0_In_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Printing report file...
        /// </summary>
        internal static string Progress_Finishing {
            get {
                return ResourceManager.GetString("Progress_Finishing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prepare to print report...
        /// </summary>
        internal static string Progress_ReportEngine {
            get {
                return ResourceManager.GetString("Progress_ReportEngine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resetting...
        /// </summary>
        internal static string Progress_RetrievingData {
            get {
                return ResourceManager.GetString("Progress_RetrievingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preparing to retrieve data...
        /// </summary>
        internal static string Progress_Starting {
            get {
                return ResourceManager.GetString("Progress_Starting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Range: {0}-{1}.
        /// </summary>
        internal static string Range_0_1 {
            get {
                return ResourceManager.GetString("Range_0_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}  {1}.
        /// </summary>
        internal static string ReportException {
            get {
                return ResourceManager.GetString("ReportException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error generating report: {0}.
        /// </summary>
        internal static string ReportGeneratorError {
            get {
                return ResourceManager.GetString("ReportGeneratorError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to    Chromatogram {0}.
        /// </summary>
        internal static string ReportGeneratorMessages_0 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to    Compound Chromatogram.
        /// </summary>
        internal static string ReportGeneratorMessages_1 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Samples to report =.
        /// </summary>
        internal static string ReportGeneratorMessages_10 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to    Mass Spectrum  {0}.
        /// </summary>
        internal static string ReportGeneratorMessages_11 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} - AND - {1}.
        /// </summary>
        internal static string ReportGeneratorMessages_2 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Samples to report: .
        /// </summary>
        internal static string ReportGeneratorMessages_20 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_20", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Matched State: .
        /// </summary>
        internal static string ReportGeneratorMessages_3 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No user defined chromatograms: .
        /// </summary>
        internal static string ReportGeneratorMessages_4 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No user defined spectra: .
        /// </summary>
        internal static string ReportGeneratorMessages_5 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No {0}:.
        /// </summary>
        internal static string ReportGeneratorMessages_6 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string ReportGeneratorMessages_7 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Setting:.
        /// </summary>
        internal static string ReportGeneratorMessages_8 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to   No data info added because of no header info configured.
        /// </summary>
        internal static string ReportGeneratorMessages_9 {
            get {
                return ResourceManager.GetString("ReportGeneratorMessages_9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to COMPOUND CHROMATOGRAM FLAGS.
        /// </summary>
        internal static string TitleCompoundSection {
            get {
                return ResourceManager.GetString("TitleCompoundSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to COMPOUND CHROMATOGRAM FLAGS: NO FLAGS IN COMPOUND CHROMATOGAM.
        /// </summary>
        internal static string TitleCompoundSectionEmpty {
            get {
                return ResourceManager.GetString("TitleCompoundSectionEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PROFILE FLAGS.
        /// </summary>
        internal static string TitleProfileSection {
            get {
                return ResourceManager.GetString("TitleProfileSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SEQUENCE MATCHING.
        /// </summary>
        internal static string TitleSequenceSection {
            get {
                return ResourceManager.GetString("TitleSequenceSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USER EXTRACTED CHROMATOGRAMS.
        /// </summary>
        internal static string TitleUserChromSection {
            get {
                return ResourceManager.GetString("TitleUserChromSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USER EXTRACTED SPECTRA.
        /// </summary>
        internal static string TitleUserSpectraSection {
            get {
                return ResourceManager.GetString("TitleUserSpectraSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to True.
        /// </summary>
        internal static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UNMATCHED.
        /// </summary>
        internal static string UnmatchedSequence {
            get {
                return ResourceManager.GetString("UnmatchedSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unnormalized Overlaid Chromatograms.
        /// </summary>
        internal static string UnnormalizedOverlaidChromTitle {
            get {
                return ResourceManager.GetString("UnnormalizedOverlaidChromTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Delay:.
        /// </summary>
        internal static string UseDelay {
            get {
                return ResourceManager.GetString("UseDelay", resourceCulture);
            }
        }
    }
}
