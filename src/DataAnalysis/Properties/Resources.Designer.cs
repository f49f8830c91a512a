using System;

namespace Agilent.MassSpectrometry.DataAnalysis.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.MassSpectrometry.DataAnalysis.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Any.
        /// </summary>
        internal static string Any {
            get {
                return ResourceManager.GetString("Any", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changed. Original value: {0}.
        /// </summary>
        internal static string ChangeProvider {
            get {
                return ResourceManager.GetString("ChangeProvider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checked.
        /// </summary>
        internal static string Checked {
            get {
                return ResourceManager.GetString("Checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do cycle sum.
        /// </summary>
        internal static string MSChromControl_DoCycleSum {
            get {
                return ResourceManager.GetString("MSChromControl_DoCycleSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter values or ranges separated by commas, e.g. 100, 200-300.
        /// </summary>
        internal static string MSChromControl_EnterRanges {
            get {
                return ResourceManager.GetString("MSChromControl_EnterRanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a single value..
        /// </summary>
        internal static string MSChromControl_EnterSingleVal {
            get {
                return ResourceManager.GetString("MSChromControl_EnterSingleVal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter precursor-&gt;product. The precursor must be {0}, the product {1}..
        /// </summary>
        internal static string MSChromControl_FirstValSecValMustBe {
            get {
                return ResourceManager.GetString("MSChromControl_FirstValSecValMustBe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter single masses only, no ranges..
        /// </summary>
        internal static string MSChromControl_MassRangeNotAllowed {
            get {
                return ResourceManager.GetString("MSChromControl_MassRangeNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A {0} chromatogram needs charge state limits..
        /// </summary>
        internal static string MSChromControl_NeutralLossChargeState {
            get {
                return ResourceManager.GetString("MSChromControl_NeutralLossChargeState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to '{0}' is not a valid value. {1}.
        /// </summary>
        internal static string Not_Valid_Value {
            get {
                return ResourceManager.GetString("Not_Valid_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NLC.
        /// </summary>
        internal static string str_NLC {
            get {
                return ResourceManager.GetString("str_NLC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        internal static string str_Transition_All {
            get {
                return ResourceManager.GetString("str_Transition_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unchecked.
        /// </summary>
        internal static string Unchecked {
            get {
                return ResourceManager.GetString("Unchecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value must be {0}..
        /// </summary>
        internal static string Value_must_be {
            get {
                return ResourceManager.GetString("Value_must_be", resourceCulture);
            }
        }
    }
}
