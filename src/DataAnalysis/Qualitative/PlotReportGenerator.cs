using System;
using System.Collections.Generic;
using System.IO;

using System.Globalization;

using Agilent.MassSpectrometry.DataAnalysis;
using MSDAException = Agilent.MassSpectrometry.DataAnalysis.MSDAApplicationException;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
    /// <summary>
    /// Writes the selected plots and their sample details to an intermediate file, then sends that
    /// file to the report engine for preview or printing.
    /// </summary>
    public class PlotReportGenerator : BaseReportGenerator
    {
        public PlotReportGenerator(IAppState appState, IPSetPrintQualReportOptions generateReportSettings, IPSetCommonReportSettings commonReportSettings, IPSetPlotWindowReportOptions plotWindowReportOptions, IPSetPlotReportSettings plotReportSettings)
            : base(appState, generateReportSettings, commonReportSettings)
        {
            m_plotWindowReportOptions = plotWindowReportOptions;
            m_plotReportSettings = plotReportSettings;

            //set parameters for report generation
            generateReportSettings.PrintReport = true;
            //if report destination is preview, then reset printreport, printpreview, and printer properties accordingly
            if (m_plotReportSettings.SelectedDestination == ReportDestination.Preview)
            {
                generateReportSettings.PrintPreview = true;
            }
            else
            {
                generateReportSettings.PrintPreview = false;
            }
            // The printer name is taken from the destination path whether the report is previewed
            // or printed.
            generateReportSettings.PrinterName = m_plotReportSettings.DestinationPath;

            // The report is only printed or previewed here. Saving it to a file or PDF is switched
            // off.
            generateReportSettings.SaveReport = false;  // don't save report now
            generateReportSettings.SaveReportToPDF = false;

            //Set the orientation in the common report settings passed in
            commonReportSettings.Orientation = m_plotWindowReportOptions.ReportOrientation;

            //update custom parameters
            AddToCustomOptions("IncludeHeader", m_plotWindowReportOptions.IncludeHeader);
            // Header and footer choices travel as custom options, because the common settings
            // carry no fields for them.
            AddToCustomOptions("IncludeFooter", m_plotWindowReportOptions.IncludeFooter);

            // The plot list is fixed here, when the generator is built. Settings changed after
            // construction do not change which plots GeneratePlotReport writes.
            m_plotsToReport = QueryDataItems();
        }

        /// <summary>
        /// Generate the Plot Report.
        /// </summary>
        public void GeneratePlotReport()
        {
            GenerateReport(m_plotsToReport);
        }
        protected override void GenerateReportSpecialized(IDataItem[] plotsToReport)
        {
            try
            {
                // Only generate the report when there are any plots to add
                if (plotsToReport != null && plotsToReport.Length > 0)
                {
                    // The intermediate file must be opened before anything is written to
                    // XmlTextWriter. The finally block closes it even if writing throws, so
                    // rendering below only ever reads a closed file.
                    this.OpenIntermediateReportLocation(ReportStyleType.GraphicReport, Array.ConvertAll(plotsToReport, plot => this.AppState.GetDataItem(plot.DataSourceID)));

                    this.XmlTextWriter.WriteStartElement("Report");

                    // Here the plots only share the same header informations, so we do not write a list-section informaztion.
                    if (false == m_plotReportSettings.ShowOverlayedSignals) // normal mode, each plots in 1 page
                    {
                        foreach (IDataItem itemPlot in plotsToReport)
                        {
                            this.XmlTextWriter.WriteStartElement("Plot");
                            // Item types other than Chromatogram and Spectrum fall through the
                            // switch and leave an empty Plot element in the report.
                            switch (itemPlot.ItemType)
                            {
                                case ItemType.Chromatogram:           // for chromatogram
                                case ItemType.Spectrum:                     // for spectrum
                                    // Sample details come from the data item of the plot's data
                                    // source, not from the plot itself. Only this plot's ID is
                                    // passed, so each page carries just its own sample header.
                                    IDataItem[] pDataItems = { this.AppState.GetDataItem(itemPlot.DataSourceID) };
                                    WriteSampleInformation(pDataItems, new int[] { itemPlot.ItemID });
                                    WritePlot(itemPlot);
                                    break;
                            }
                            this.XmlTextWriter.WriteEndElement();
                        }
                    }
                    else // overlayed mode display multiple plots (e.g., chromatogram/spectrum) on the same page
                    {
                        // Overlaid mode takes the item type from the first plot only. Every plot
                        // in the array is passed to one image, so mixed types are not split into
                        // separate images.
                        ItemType itemType = plotsToReport[0].ItemType; // select type is the same for all plots if user selected overlayed mode

                        this.XmlTextWriter.WriteStartElement("Plot");
                        switch (itemType)       // for chromatogram
                        {
                            case ItemType.Chromatogram:
                            case ItemType.Spectrum:             // for spectrum
                                WritePlot(plotsToReport);
                                break;
                            default:
                                // Outside chromatograms and spectra, only protein deconvolution
                                // items get an image. Any other group leaves an empty Plot
                                // element.
                                if (ItemGroup.ProteinDeconvolution == plotsToReport[0].ItemGroup)
                                {
                                    WritePlot(plotsToReport); // write overlayed deconv plots
                                }
                                break;
                        }
                        this.XmlTextWriter.WriteEndElement();
                    }

                    // Write Qual version and close Report node
                    string strQualVersion = QualUtilities.GetQualVersion();
                    this.XmlTextWriter.WriteElementString("QualVersion", strQualVersion);
                    // QualVersion is written inside Report, so it has to be written before this
                    // end element closes the node.
                    this.XmlTextWriter.WriteEndElement();       // END Report

                }                
            }
            finally
            {
                this.CloseIntermediateReportLocation();
            }

            // Report Rendering

            if (plotsToReport != null && plotsToReport.Length > 0)
            {
                // Rendering runs only after the intermediate file is closed. An empty list is
                // reported to the user as a message instead of producing a blank report.
                this.SendReportToReportEngine(ReportStyleType.GraphicReport, plotsToReport);
            }
            else
            {
                throw new MSDAException(new UserMessage(0, "", ProgramModule.QualReport, Agilent.MassSpectrometry.DataAnalysis.Qualitative.ReportGeneratorMessages.NoDataSelectedForReport, new object[0]));
            }
        }
        protected override string GetTemplateName(ReportStyleType reportType)
        {
            // A custom plot area takes priority over the one-per-page setting and always yields a
            // template without a header.
            if (ReportContents.CustomPlotArea == m_plotReportSettings.SelectedContents)
            {
                return "GraphicFullPageNoHeader";               // only the plot
            }
            if (this.FullPageReport)
            {
                return "GraphicFullPage";                       // plot + axes
            }
            return "Graphic";
        }

        protected override UIUpdateDisplayPlotControlBase InitializePlotControl(IAppState appState, ItemGroup plotGroup, ItemType plotType, int specType, double fontSizeMultiple, bool showIsotopAbundance)
        {
            UIUpdateDisplayPlotControlBase plotControlBase = base.InitializePlotControl(appState, plotGroup, plotType, specType, fontSizeMultiple, showIsotopAbundance);
            // The fixed 900 by 800 control size is applied only for one plot per page. Overlaid
            // and multi-plot pages keep the size from the base class.
            if (m_plotReportSettings.ShowOnePlotPerPage)
            {
                plotControlBase.Height = 800; 
                plotControlBase.Width = 900;
            }
            return plotControlBase;
        }

        #region private-members
        /// <summary>
        /// A full page report here simply means one plot per page.
        /// </summary>
        private bool FullPageReport
        {
            get
            {
                return this.m_plotReportSettings.ShowOnePlotPerPage;
            }
        }
        private bool PrintOnlyVisiblePlots
        {
            get
            {
                // Only OnlyVisiblePlots restricts the report to the IDs listed in
                // VisibleDataItems.
                if (ContentToInclude.OnlyVisiblePlots == m_plotReportSettings.ResultsToInclude)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        private int[] VisiblePlotItemIds
        {
            get
            {
                return m_plotReportSettings.VisibleDataItems;
            }
        }
        private IDataItem[] QueryDataItems()
        {
            List<IDataItem> visibleItems;
            // With only visible plots, items are fetched one by one by ID, in the order of
            // VisibleDataItems. No type or contents filter applies in this case.
            if (PrintOnlyVisiblePlots)
            {
                visibleItems = new List<IDataItem>();
                for (int i = 0; i < this.VisiblePlotItemIds.Length; i++) 
                {
                    visibleItems.Add(this.AppState.GetDataItem(this.VisiblePlotItemIds[i]));
                }
                return visibleItems.ToArray();
            }
            DataItemQueryBuilder builder = new DataItemQueryBuilder();
            // Only OnlyShownResults adds the visibility condition. Any other value, apart from
            // OnlyVisiblePlots handled above, queries hidden items too.
            if (ContentToInclude.OnlyShownResults == this.m_plotReportSettings.ResultsToInclude)
            {
                builder.AddCondition(DataItemXMLAttrs.DataItemIsVisible, CompareOptions.Equal, true);
            }

            // filter by display option
            ItemType plotType;
            switch (this.m_plotReportSettings.SelectedContents)
            {
                case ReportContents.AllChromatograms:
                    plotType = ItemType.Chromatogram;
                    break;

                case ReportContents.Spectrum_BetweenMarkers:
                    plotType = ItemType.Spectrum;
                    builder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Equal, SpecType.ChromXMaxPeakHeightRange);
                    break;

                case ReportContents.Spectrum_WholeXrange:
                    plotType = ItemType.Spectrum;
                    builder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Equal, SpecType.WholeChromXRange);
                    break;

                case ReportContents.Deconvolution_Plot:
                    plotType = ItemType.Spectrum;
                    builder.AddCondition(DataItemXMLAttrs.DataItemGroup, CompareOptions.Equal, ItemGroup.Deconvolution);
                    break;

                case ReportContents.AllSpectra:
                    plotType = ItemType.Spectrum;
                    // AllSpectra applies Least conditions on the same attributes that the other
                    // spectrum options match with Equal.
                    builder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Least, SpecType.WholeChromXRange);
                    builder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Least, SpecType.ChromXMaxPeakHeightRange);
                    builder.AddCondition(DataItemXMLAttrs.DataItemGroup, CompareOptions.Least, ItemGroup.Deconvolution);
                    break;

                default:

                    // An unknown SelectedContents throws from the constructor, because
                    // QueryDataItems is called there.
                    throw new ArgumentException(m_plotReportSettings.SelectedContents.ToString() + " not valid.");
            }
            // The item type condition is added after the switch, so it applies to every contents
            // option.
            builder.AddCondition(DataItemXMLAttrs.ItemType, CompareOptions.Equal, plotType);

            return this.AppState.QueryForDataItems(builder);
        }

        /// <summary>
        /// Writes out the plot information (i.e. headers and picture)
        /// </summary>
        /// <param name="diPlot"></param>
        private void WritePlot(IDataItem diPlot)
        {
            XmlTextWriter.WriteStartElement("PlotImage");
            // Invariant formatting keeps the IDs free of culture-specific digit grouping in the
            // intermediate file.
            XmlTextWriter.WriteElementString("ItemID", diPlot.ItemID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("AnalysisID", diPlot.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
            
            IFXData fxData = diPlot.DataObj as IFXData;
            XmlTextWriter.WriteElementString("Title", fxData.Title);
            // The x zoom range comes from the item's display preferences, so the exported image
            // shows the same x range as the screen.
            PlotPreferences plotPref = new PlotPreferences(diPlot.DisplayPreferences);
            
            // Outputs the current file.
            string fileName = CreatePlotImageFile(diPlot, //the dataItem
                                                    ExportedImageType.EMF, //image type to output
                                                    false, //only include the data in the range
                                                    plotPref.XZoomRange, //Range to include if includeDataOutsideRange is true. Used to depict the x axis face range of the plot.
                                                    0, //the number of additional pixels to pad around the image data, ignored if includeDataOutsideRange is true
                                                    true, //apply the current display preferences to the export
                                                    null,
                                                    0);

            XmlTextWriter.WriteElementString("File", fileName);
            XmlTextWriter.WriteEndElement();//PlotImage
        }
        /// <summary>
        /// Write overlayed plots
        /// </summary>
        /// <param name="diPlots"></param>
        private void WritePlot(IDataItem[] diPlots)
        {
            XmlTextWriter.WriteStartElement("PlotImage");

            // The overlaid image uses the zoom range of the first plot for all plots in it.
            PlotPreferences plotPref = new PlotPreferences(diPlots[0].DisplayPreferences);

            // Outputs the current file.
            string fileName = CreateOverlaidPlotImageFile(diPlots, //the dataItem
                                                          ExportedImageType.EMF, //image type to output
                                                          false, //only include the data in the range
                                                          plotPref.XZoomRange, //Range to include if includeDataOutsideRange is true. Used to depict the x axis face range of the plot.
                                                          0);//the number of additional pixels to pad around the image data, ignored if includeDataOutsideRange is true
            XmlTextWriter.WriteElementString("File", fileName);
            XmlTextWriter.WriteEndElement();//PlotImage
        }

        #endregion

        #region private-members
        IPSetPlotWindowReportOptions m_plotWindowReportOptions;
        IPSetPlotReportSettings m_plotReportSettings;
        IDataItem[] m_plotsToReport;
        #endregion
    }
}
