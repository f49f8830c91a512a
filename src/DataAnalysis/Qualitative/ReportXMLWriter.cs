/*
 * Writes an analysis report or export as one indented XML document through a single XmlTextWriter.
 * The constructor creates the file and opens a Report or Export root element, and CloseFile ends
 * that root when the object is disposed or finalized. Each public Write method first checks that
 * the writer is still usable and appends its own section elements. It takes a starting item number
 * and returns the number to hand to the next call, so chained calls keep ItemID values rising.
 * Shared helpers flatten parameter sets and result-attribute containers into child elements.
 * m_forExport, fixed when the file opens, switches how raw plot data is emitted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Data;
using System.Globalization;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.Properties;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
	/// <summary>
	/// Owns the open XmlTextWriter for its whole life. The document is only well formed after
	/// Dispose (or, as a fallback, the finalizer) has run CloseFile, which ends the root element
	/// and flushes the stream. Nothing written before that point is guaranteed to be on disk.
	/// </summary>
	internal class ReportXMLWriter : IArcherReportWriter, System.IDisposable
	{
		#region Constructors

        /// <summary>
        /// Opens the file as a report at once, so the Report root (and a ReportTitle when the title
        /// is non-empty) is already written when construction returns. Any exception from creating
        /// the file escapes the constructor.
        /// </summary>
        public ReportXMLWriter(string filename, string reportTitle)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "Constructing ReportXMLWriter");
            OpenFile(filename, reportTitle, true);
        }

        /// <summary>
        /// Passing asReport as false opens the file under an Export root and sets m_forExport,
        /// which changes how WriteDataItems writes raw plot data. reportTitle is ignored in that
        /// case because OpenFile only writes it for reports.
        /// </summary>
        public ReportXMLWriter(string filename, string reportTitle, bool asReport)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "Constructing ReportXMLWriter");
            OpenFile(filename, reportTitle, asReport);
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization. If the
        /// writer is still open, it ends the root element and closes the file so the output is not
        /// left truncated.
        /// </summary>
        ~ReportXMLWriter()
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "Destructing ReportXMLWriter");
            if (m_xmlTextWriter != null)
            {
                CloseFile();
            }
        }

        #endregion

        #region OpenFile / CloseFile functions
        /// <summary>
        /// Creates the file at the given path, writes the XML declaration and opens the root
        /// element, which stays open until CloseFile. A writer that is already open is flushed and
        /// closed first, without its end elements being written. Always returns true; failures
        /// surface as exceptions from XmlTextWriter instead.
        /// </summary>
        private bool OpenFile(string filename, string reportTitle, bool asReport)
        {
            // Set before the root element is chosen. OpenFile is private and only the constructors
            // call it, so this value stays fixed for the life of the object.
            m_forExport = !asReport;
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "OpenFile entered");
            if (m_xmlTextWriter != null)
            {
                m_xmlTextWriter.Flush();
                m_xmlTextWriter.Close();
            }
            // Encoding.Unicode writes UTF-16 with a byte order mark, and the declaration written
            // by WriteStartDocument names that same encoding, so readers must decode the file as
            // UTF-16.
            m_xmlTextWriter = new XmlTextWriter(filename, System.Text.Encoding.Unicode);		// open for unicode
            // Indentation of three spaces per level only adds whitespace between elements; the
            // text written by WriteElementString is unchanged.
            m_xmlTextWriter.Formatting = Formatting.Indented;
            m_xmlTextWriter.Indentation = 3;
            m_xmlTextWriter.WriteStartDocument();

            if (asReport)
            {
                m_xmlTextWriter.WriteStartElement("Report");
                // A null or empty title writes no ReportTitle element at all, rather than an empty
                // one.
                if (reportTitle != null && reportTitle != string.Empty)
                {
                    m_xmlTextWriter.WriteElementString("ReportTitle", reportTitle);
                }
            }
            else
            {
                m_xmlTextWriter.WriteStartElement("Export");
            }

            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "OpenFile exit");

            return true;
        }

        /// <summary>
        /// WriteEndElement closes the innermost element still open, which is the root when every
        /// section has balanced its own elements. WriteEndDocument then closes anything left open.
        /// Setting the field to null makes a second call do nothing and makes CheckStatus reject
        /// any further writes.
        /// </summary>
        private void CloseFile()
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "CloseFile entered");
            if (m_xmlTextWriter != null)
            {
                m_xmlTextWriter.WriteEndElement();
                m_xmlTextWriter.WriteEndDocument();
                m_xmlTextWriter.Flush();
                m_xmlTextWriter.Close();
                m_xmlTextWriter = null;
            }
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "CloseFile exit");
        }
        #endregion

        #region others
        /// <summary>
        /// Every public Write method except WriteEntireDataFile calls this first, and
        /// WriteParameters calls it again on each nested set. m_Disposed is tested before the
        /// writer field. A disposed object therefore reports ObjectDisposedException rather than
        /// the closed-file FieldAccessException, even though disposal also nulls the writer.
        /// </summary>
        private void CheckStatus()
        {
            if (m_Disposed)
            {
                System.Diagnostics.Trace.WriteLineIf(ts.TraceError, "The ReportXMLWriter object has been disposed.");
                throw new ObjectDisposedException("The ReportXMLWriter object has been disposed.");
            }
            if (m_xmlTextWriter == null)
            {
                System.Diagnostics.Trace.WriteLineIf(ts.TraceError, "The ReportXMLWriter file is closed.");
                throw new FieldAccessException("The ReportXMLWriter file is closed.");
            }
        }
        #endregion

		#region IArcherReportWriter Members

        /// <summary>
        /// The lock and the m_Disposed flag make repeated or concurrent calls close the file only
        /// once; later calls only trace. SuppressFinalize comes after CloseFile so the finalizer
        /// cannot try to close the same writer again.
        /// </summary>
        public void Dispose()
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "Dispose entered");
            lock (this)
            {
                if (!m_Disposed)
                {
                    CloseFile();
                    m_Disposed = true;
                    GC.SuppressFinalize(this);
                }
            }
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "Dispose exit");
        }

        /// <summary>
        /// Always throws; this writer only produces individual sections through the other Write
        /// methods.
        /// </summary>
        public void WriteEntireDataFile(IAppState appState, IPSetReportCommand paramSet, IAnalysis[] selectedAnalyses)
        {
            throw new NotImplementedException("WriteEntireDataFile is not implemented for the ReportXMLWriter class.");
        }

        /// <summary>
        /// For QualityAnalysisHeader contents, writes sample information for each selected node
        /// whose DataObj is an IAnalysis. Each analysis first gets a SampleInformationTable
        /// element. When generalInfoOnly is false, a flat list of MSActuals name/value elements
        /// follows. Nodes of other types are skipped and use no item number. Returns
        /// startingItemNumber plus the number of analyses, e.g. start 5 with two analyses returns
        /// 7; other contents return the start unchanged.
        /// </summary>
        public int WriteSampleInfo(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber, bool generalInfoOnly)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteSampleInfo entered");
            CheckStatus();
            int itemNumber = startingItemNumber;
            if (generalInfoOnly || !generalInfoOnly)
            {
                System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteSampleInfo - Header Version");
                // For old QA header style
                if (paramSet.SelectedContents == ReportContents.QualityAnalysisHeader)
                {
                    foreach (IDataItem node in selectednodes)
                    {
                        IAnalysis analysis = node.DataObj as IAnalysis;
                        if (analysis != null)
                        {
                            // Each analysis takes the next number before anything is written, so
                            // with start 5 the first analysis is ItemID 6 and the second ItemID 7.
                            itemNumber++;
                            if (m_xmlTextWriter != null)
                            {
                                m_xmlTextWriter.WriteStartElement("SampleInformationTable");
                                m_xmlTextWriter.WriteElementString("ItemID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
                                // AnalysisID carries the node's data source ID, not the item
                                // number, so several items from one data file share the same
                                // AnalysisID.
                                m_xmlTextWriter.WriteElementString("AnalysisID", node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
                                m_xmlTextWriter.WriteStartElement("General");
                                m_xmlTextWriter.WriteElementString("AnalysisFileName", analysis.Name);
                                // Any exception while reading sample data is caught below, for
                                // example a data set with no tables or without the InternalName or
                                // DisplayValue columns. Elements already written inside General
                                // for this analysis stay in place, and the fallback elements
                                // follow them.
                                try
                                {
                                    IDataAccess dataAccess = analysis.DataAccess;
                                    DataSet dataSet = dataAccess.GetSampleData( SampleCategory.SampleInformation );
                                    // Only the first table of the returned data set is read. Each
                                    // row becomes one child element of General.
                                    DataTable dataTable = dataSet.Tables[0];
                                    foreach (DataRow dRow in dataTable.Rows)
                                    {
                                        string sampleInfoName = dRow["InternalName"].ToString();
                                        // Names become XML element names, so units, spaces and
                                        // punctuation are stripped. Traced: "Inj Vol (µl)" loses
                                        // "µl" to give "Inj Vol ()", loses spaces to give
                                        // "InjVol()", then loses both brackets to give "InjVol",
                                        // which matches the fallback name used below.
                                        sampleInfoName = sampleInfoName.Replace("µl", "");
                                        sampleInfoName = sampleInfoName.Replace("(min)", "");
                                        sampleInfoName = sampleInfoName.Replace(" ", "");
                                        sampleInfoName = sampleInfoName.Replace("/", "");
                                        sampleInfoName = sampleInfoName.Replace("#", "");
                                        sampleInfoName = sampleInfoName.Replace("(", "");
                                        sampleInfoName = sampleInfoName.Replace(")", "");

                                        //Need to write Sample Information items that were dynamically added into the system but are not required for MSD compatibility 
                                        // if the sampleInfoName is a number make it user defined

                                        bool theItemIsANumber = false;
                                        // A name that parses as a number in the invariant culture,
                                        // such as "3" or "1.5", cannot start an element name, so
                                        // it is prefixed: "3" becomes "UserDefined3". Any name
                                        // that fails to parse, including an empty one, is left as
                                        // it is.
                                        try
                                        {
                                        System.Convert.ToDouble(sampleInfoName, NumberFormatInfo.InvariantInfo);
                                        theItemIsANumber = true;
                                        }
                                        catch (System.Exception)
                                        {
                                            theItemIsANumber = false;
                                        }
                                        if (theItemIsANumber)
                                        {
                                            sampleInfoName = "UserDefined" + sampleInfoName;
                                        }

                                        //Write out the element 
                                        m_xmlTextWriter.WriteElementString(sampleInfoName, dRow["DisplayValue"].ToString());


                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    // The fallback writes a fixed list of placeholder fields, so
                                    // the section has the same named children even when no sample
                                    // data could be read. Comment carries a sentence instead of
                                    // the placeholder word.
                                    System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "Exception caught writing sample information.");
                                    System.Diagnostics.Trace.WriteLineIf(ts.TraceError, ex.Message);
                                    m_xmlTextWriter.WriteElementString("DeviceType", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("AcquiredTime", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("InstrumentName", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("UserName", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("AcqMethodPath", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("DAMethodPath", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("SampleID", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("SampleName", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("RackCode", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("RackPosition", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("PlateCode", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("PlatePosition", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("SamplePosition", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("AcqMethod", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("DAMethod", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("DataFile", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("SampleType", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("MethodType", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("BalanceOverride", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("InjPosition", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("InjVol", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("EquilibTime", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("Dilution", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("WtVol", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("Comment", "Sample information is unavailable");
                                    m_xmlTextWriter.WriteElementString("Barcode", "Unavailable");
                                    m_xmlTextWriter.WriteElementString("LevelName", "Unavailable");
                                }
                                // The first call closes General and the second closes
                                // SampleInformationTable, in that order, whether the try block
                                // finished or the fallback ran.
                                m_xmlTextWriter.WriteEndElement();
                                m_xmlTextWriter.WriteEndElement();
                            }
                        }
                    }
                }
            }
            // The name/value form is written in addition to the table form when full information
            // is requested, and gives each analysis the item number assigned to it above.
            if (!generalInfoOnly)
            {
                System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteSampleInfo - Name/Value Version");
                // For new QA header style
                if (paramSet.SelectedContents == ReportContents.QualityAnalysisHeader)
                {
                    // This pass uses its own counter, so itemNumber, which is the return value, is
                    // not advanced here and the result does not depend on generalInfoOnly.
                    int analysisNumber = startingItemNumber;
                    foreach (IDataItem node in selectednodes)
                    {
                        IAnalysis analysis = node.DataObj as IAnalysis;
                        if (analysis != null)
                        {
                            analysisNumber++;
                            if (m_xmlTextWriter != null)
                            {
                                // The local named analysisID holds the item number and is written
                                // into ItemID. The AnalysisID element gets dataSourceID instead.
                                string itemID = analysisNumber.ToString(NumberFormatInfo.InvariantInfo);
                                string analysisID = analysisNumber.ToString(NumberFormatInfo.InvariantInfo);
                                string dataSourceID = node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo);
                                string analysisName = analysis.Name;
                                try
                                {
                                    IDataAccess dataAccess = analysis.DataAccess;
                                    DataSet dataSet = dataAccess.GetSampleData(SampleCategory.SampleInformation);
                                    DataTable dataTable = dataSet.Tables[0];
                                    // isHeader makes the "File Name" row appear once per analysis,
                                    // just before its first sample row. An analysis whose table
                                    // has no rows writes nothing in this pass.
                                    bool isHeader = true;
                                    foreach (DataRow dRow in dataTable.Rows)
                                    {
                                        //SampleInfo Name is stored in InternalName, Value is stored in DisplayValue

                                        string sampleInfoName = dRow["InternalName"].ToString();
                                        // The same stripping as in the table pass runs here, but
                                        // the name is written as DisplayName text rather than as
                                        // an element name, so numeric names get no UserDefined
                                        // prefix.
                                        sampleInfoName = sampleInfoName.Replace("µl", "");
                                        sampleInfoName = sampleInfoName.Replace("(min)", "");
                                        sampleInfoName = sampleInfoName.Replace(" ", "");
                                        sampleInfoName = sampleInfoName.Replace("/", "");
                                        sampleInfoName = sampleInfoName.Replace("#", "");
                                        sampleInfoName = sampleInfoName.Replace("(", "");
                                        sampleInfoName = sampleInfoName.Replace(")", "");

                                        if (isHeader)
                                        {

                                            // The File Name row uses the same MSActuals child
                                            // names as WriteMSActuals, with Category,
                                            // AcquisitionTime and Unit left empty. DisplayValue
                                            // carries the analysis name.
                                            m_xmlTextWriter.WriteStartElement("MSActuals");
                                            m_xmlTextWriter.WriteElementString("AnalysisID", dataSourceID);
                                            m_xmlTextWriter.WriteElementString("ItemID", itemID);
                                            m_xmlTextWriter.WriteElementString("Category", "");
                                            m_xmlTextWriter.WriteElementString("DisplayName", "File Name");
                                            m_xmlTextWriter.WriteElementString("DisplayValue", analysisName);
                                            m_xmlTextWriter.WriteElementString("AcquisitionTime", "");
                                            m_xmlTextWriter.WriteElementString("Unit", "");
                                            m_xmlTextWriter.WriteEndElement();

                                            isHeader = false;

                                        }
                                        m_xmlTextWriter.WriteStartElement("MSActuals");
                                        m_xmlTextWriter.WriteElementString("AnalysisID", dataSourceID);
                                        m_xmlTextWriter.WriteElementString("ItemID", analysisID);
                                        m_xmlTextWriter.WriteElementString("Category", "");
                                        m_xmlTextWriter.WriteElementString("DisplayName", sampleInfoName);
                                        m_xmlTextWriter.WriteElementString("DisplayValue", dRow["DisplayValue"].ToString());
                                        m_xmlTextWriter.WriteElementString("AcquisitionTime", "");
                                        m_xmlTextWriter.WriteElementString("Unit", "");
                                        m_xmlTextWriter.WriteEndElement();

                                        }
                                }
                                catch (System.Exception ex)
                                {
                                    // On failure one placeholder row is written for the analysis,
                                    // with the analysis name in Category and the children in a
                                    // different order from the normal rows. Any rows already
                                    // written for this analysis before the exception remain.
                                    System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "Exception caught writing sample information.");
                                    System.Diagnostics.Trace.WriteLineIf(ts.TraceError, ex.Message);
                                    m_xmlTextWriter.WriteStartElement("MSActuals");
                                    m_xmlTextWriter.WriteElementString("AcquisitionTime", "");
                                    m_xmlTextWriter.WriteElementString("ItemID", analysisID);
                                    m_xmlTextWriter.WriteElementString("AnalysisID", dataSourceID);
                                    m_xmlTextWriter.WriteElementString("DisplayName", "Sample Information");
                                    m_xmlTextWriter.WriteElementString("DisplayValue", "Unavaliable");
                                    m_xmlTextWriter.WriteElementString("Unit", "");
                                    m_xmlTextWriter.WriteElementString("Category", analysisName);
                                    m_xmlTextWriter.WriteEndElement();

                                }
                            }
                        }
                    }

                }
            }

            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteSampleInfo exit");
            // Returns the count from the table pass: startingItemNumber plus the number of
            // IAnalysis nodes when contents are QualityAnalysisHeader, otherwise the start.
            return itemNumber;
        }

        /// <summary>
        /// Writes one DAMethod element. It holds the method name and path, two numbered IDs, a
        /// comment, and then one ParameterSet element for each category heading, each visible
        /// sub-category heading and each reportable parameter set named by methodDataItems. Numbers
        /// are consumed in document order, and the last one used is returned.
        /// </summary>
        public int WriteDAMethod(IPSetReportCommand paramSet, QualDAMethod daMethod, IDataItem[] methodDataItems, bool isMethodDirty, int startingItemNumber)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteDAMethod entered");
            CheckStatus();
            // Traced with start 10: AnalysisID is 11 and ItemID is 12. A heading then takes 13. A
            // following parameter set advances the counter twice and is written with
            // ParameterSetID 15, so 14 never appears.
            int itemNumber = startingItemNumber + 1;
            m_xmlTextWriter.WriteStartElement("DAMethod");
            m_xmlTextWriter.WriteElementString("MethodName", daMethod.MethodName);
            m_xmlTextWriter.WriteElementString("MethodPath", daMethod.MethodDirectoryPath);
            m_xmlTextWriter.WriteElementString("AnalysisID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
            itemNumber++;
            m_xmlTextWriter.WriteElementString("ItemID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
            // When both apply, the two resource texts are joined with no separator. When neither
            // applies, Comment is written empty.
            StringBuilder valueBuilder = new StringBuilder();
            if (daMethod.IsFactoryInstalledMethod)
                valueBuilder.Append(Resources.FactoryInstalledMethod);
            if (isMethodDirty)
                valueBuilder.Append(Resources.MethodHasUnsavedChanges);
            m_xmlTextWriter.WriteElementString("Comment", valueBuilder.ToString());
            // Checked once per call so every item hides deconvolution parameter sets in the same
            // way when deconvolution is not installed.
            bool isDeconvolutionMethodStation = CoreUtilities.IsDeconvolutionInstalled();
            string lastCategoryName = string.Empty;
            string lastSubCategoryName = string.Empty;
            for (int count = 0; count < methodDataItems.Length; count++)
            {
                IDataItem methodNode = methodDataItems[count];

                // Category items are skipped entirely. Headings come instead from items whose
                // editor lists no parameter-set keys.
                if (methodNode.ItemType == ItemType.Category)
                {
                    continue;
                }

                // The cast is not checked: a non-category item must carry a SettingsEditorItem, or
                // reading PSetUseKeyNames throws NullReferenceException.
                SettingsEditorItem editorItem = methodNode.InnerDataObject as SettingsEditorItem;

                // Need to see if we need to print out any pset.. if so print out the method category.
                if (editorItem.PSetUseKeyNames.Length <= 0)
                {
                    // An item with no parameter-set keys becomes a category heading, with its
                    // description written as MethodCategoryName and its own ParameterSetID.
                    lastCategoryName = methodNode.DisplayPreferences.Description;
                    m_xmlTextWriter.WriteStartElement("ParameterSet");
                    itemNumber++;
                    m_xmlTextWriter.WriteElementString("ParameterSetID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
                    m_xmlTextWriter.WriteElementString("MethodCategoryName", lastCategoryName);
                    m_xmlTextWriter.WriteEndElement();
                }
                else
                {
                    //See if there are any reportable items in the category.
                    bool hideCategory = false;
                    int psetLoop;
                    string psetKey;
                    IParameterSet tmpPSet;
                    // This first pass only decides whether to show the sub-category heading. A
                    // single deconvolution set on a station without deconvolution hides the
                    // heading for the whole item. Keys are trimmed before lookup, and keys the
                    // method does not contain are ignored.
                    for (psetLoop = 0; psetLoop < editorItem.PSetUseKeyNames.Length; psetLoop++)
                    {
                        psetKey = editorItem.PSetUseKeyNames[psetLoop].Trim();
                        if (daMethod.ContainsUsageKey(psetKey))
                        {
                            tmpPSet = daMethod[psetKey];

                            if (tmpPSet is PSetDeconvolution && (!isDeconvolutionMethodStation))
                            {
                                hideCategory = true;
                                break;
                            }
                        }
                    }

                    if (!hideCategory)
                    {
                        // The sub-category heading takes one number. The parameter sets below are
                        // still examined when the heading is hidden, and each one is filtered on
                        // its own.
                        lastSubCategoryName = methodNode.DisplayPreferences.Description;
                        m_xmlTextWriter.WriteStartElement("ParameterSet");
                        itemNumber++;
                        m_xmlTextWriter.WriteElementString("ParameterSetID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
                        m_xmlTextWriter.WriteElementString("MethodSubCategoryName", lastSubCategoryName);
                        m_xmlTextWriter.WriteEndElement();
                    }

                    // This flag carries state between consecutive reportable sets of one item. An
                    // integrator selection that does not use the RTE integrator suppresses the
                    // next PSetRTEIntegrator, and any other reportable set clears the flag. Sets
                    // that are missing or not reportable leave the flag unchanged.
                    bool supressIntegratorSelectionName = false;
                    //Output the pset information
                    for (int psetLoop2 = 0; psetLoop2 < editorItem.PSetUseKeyNames.Length; psetLoop2++)
                    {
                        string psetKey2 = editorItem.PSetUseKeyNames[psetLoop2].Trim();
                        if (daMethod.ContainsUsageKey(psetKey2))
                        {
                            IParameterSet methodPSet = daMethod[psetKey2];
                            // Non-reportable sets write nothing and use no numbers.
                            if (methodPSet.IsReportable)
                            {

                                if (methodPSet is PSetIntegratorSelection)
                                {
                                    PSetIntegratorSelection psetIntegratorSelection = methodPSet as PSetIntegratorSelection;
                                    if (psetIntegratorSelection.UseRTEIntegrator)
                                    {
                                        supressIntegratorSelectionName = false;
                                    }
                                    else
                                    {
                                        supressIntegratorSelectionName = true;
                                    }
                                }
                                else if (methodPSet is PSetRTEIntegrator)
                                {
                                    if (supressIntegratorSelectionName)
                                    {
                                        supressIntegratorSelectionName = false;
                                        // The skip happens before either increment, so a
                                        // suppressed RTE integrator set uses no item numbers.
                                        continue;
                                    }
                                }
                                else
                                {
                                    supressIntegratorSelectionName = false;
                                }

                                // The flag has already been cleared for this set, so a skipped
                                // deconvolution set still ends any pending suppression.
                                if (methodPSet is PSetDeconvolution && (!isDeconvolutionMethodStation))
                                {
                                    //Skip width Deconvolution and we can not use it
                                    continue;
                                }

                                itemNumber++;
                                string subCatName = null;
                                // The set is treated as an IParameter to pick its name: the
                                // display name, or the usage key when the display name is empty.
                                // ToString is used only when the reference is null.
                                IParameter param = methodPSet;
                                // determine the DisplayName
                                if (param != null)

                                {
                                    if (param.DisplayName != "")

                                    {
                                        subCatName = param.DisplayName;

                                    }

                                    else

                                    {

                                        subCatName = param.UsageKey;

                                    }
                                }


                                else

                                {

                                    subCatName = methodPSet.ToString();

                                }

                                m_xmlTextWriter.WriteStartElement("ParameterSet");
                                m_xmlTextWriter.WriteElementString("Name", subCatName);

                                // This second increment gives the set's ParameterSetID; the first,
                                // above, is passed over.
                                itemNumber++;
                                m_xmlTextWriter.WriteElementString("ParameterSetID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
                                // Parameters are written with no prefix; nested sets build their
                                // own hyphenated prefixes inside WriteParameters.
                                WriteParameters(methodPSet, "");
                                m_xmlTextWriter.WriteEndElement();
                            }
                        }
                        else
                        {
                            //Print Trace Statement Here
                            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "Reporting is ignoring pset in method report :" + psetKey2);

                        }
                    }


                }

            }

            // Closes the DAMethod element opened at the start. Every ParameterSet above is closed
            // within its own branch, so the nesting stays balanced.
            m_xmlTextWriter.WriteEndElement();
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteDAMethod exit");
            return itemNumber;
        }

        /// <summary>
        /// Walks a parameter set recursively and writes one Parameter element, with Name and Value
        /// children, per reportable leaf value, inside whatever element is currently open. Nested
        /// sets are flattened with names joined by hyphens: a set "Peak" holding "Width" under an
        /// empty prefix gives "Peak-Width". Some types write their own elements in their branch and
        /// leave paramValue null. The rest set paramValue for the shared write at the end.
        /// </summary>
        private void WriteParameters(IParameterSet iParameterSet, string namePrefix)
        {
            int count, significantDigits = 0;

            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteParameters entered");
            CheckStatus();
            string paramName = null;

            // iterate through the ParameterSet


            foreach (IParameter param in iParameterSet)
            {

                // skip paramters marked not reportable
                if (!param.IsReportable)
                {
                    continue;
                }

                // handled nested psets
                IParameterSet psubSet = param as IParameterSet;
                // The prefix ends with a hyphen so child names attach directly. Two levels deep,
                // "A" then "B" then "C" gives "A-B-C".
                if (psubSet != null)
                {
                    //Write out dispaly name if availble
                    if (param.DisplayName != "")
                    {
                        paramName = namePrefix + param.DisplayName + "-";
                    }
                    else //Write out usage key if no display name is given
                    {
                        paramName = namePrefix + param.UsageKey + "-";
                    }
                    WriteParameters(psubSet, paramName);
                }

                else
                {
                    //Write out dispaly name if availble
                    if (param.DisplayName != "")
                    {
                        paramName = namePrefix + param.DisplayName;
                    }
                    else //Write out usage key if no display name is given
                    {
                        paramName = namePrefix + param.UsageKey.ToString();
                    }


                    string paramValue = null;

                    // Types are compared exactly with GetType, so a subclass of any of these
                    // parameter types falls through to the general ValueString branch at the end.
                    if (param.GetType() == typeof(StringCollectionParameter))

                    {

                        IStringCollectionParameter scp = param as IStringCollectionParameter;

                        // Inside a script collection set the strings are script IDs. Each one
                        // found among the available scripts is written with a numbered name, "1) "
                        // plus the script's display name, and an empty Value. IDs that are not
                        // found are skipped and do not advance the number, so IDs [a, x, b] with x
                        // unknown give "1) ..." and "2) ...".
                        if (iParameterSet is PSetScriptCollection)

                        {
                            // The available scripts are fetched once per collection parameter. The
                            // lookup below is a linear scan using exact, case-sensitive string
                            // equality on ScriptID.
                            QualScriptDetails[] availableScripts = QualScriptStore.GetAvailableScripts();

                            count = 0;

                            foreach (string script in scp.Value)

                            {
                                QualScriptDetails foundScript = null;
                                int j;

                                j = -1;
                                for (j = 0; j < availableScripts.Length; ++j)

                                {
                                    if (availableScripts[j].ScriptID == script)

                                    {
                                        foundScript = availableScripts[j];
                                        break;
                                    }
                                }
                                if (foundScript != null)
                                {
                                    count++;
                                    m_xmlTextWriter.WriteStartElement("Parameter");
                                    m_xmlTextWriter.WriteElementString("Name", count.ToString(NumberFormatInfo.InvariantInfo) + ") " + foundScript.DisplayName);
                                    m_xmlTextWriter.WriteElementString("Value", "");
                                    m_xmlTextWriter.WriteEndElement();

                                }
                            }

                            paramValue = null;
                        }
                        else

                        {

                            // Other string collections write one Parameter per string, all under
                            // the same Name. An empty collection writes nothing for the parameter.
                            foreach (string val in scp.Value)

                            {
                                m_xmlTextWriter.WriteStartElement("Parameter");
                                m_xmlTextWriter.WriteElementString("Name", paramName);
                                m_xmlTextWriter.WriteElementString("Value", val);
                                m_xmlTextWriter.WriteEndElement();
                                paramValue = null;
                            }


                        }

                    }

                    else if (param.GetType() == typeof(LineDefinitionParameter))

                    {

                        // Goes through the shared write at the end, like the default branch.
                        paramValue = param.ValueString;

                    }

                    else if (param.GetType() == typeof(RangeParameter))

                    {
                        // A null value or an empty range leaves paramValue null, so no element is
                        // written for the parameter.
                        IRangeParameter rp = param as IRangeParameter;
                        if (rp.Value != null)
                        {
                            IRange rng = rp.Value;

                            if (rng != null)
                            {

                                if (!rng.IsEmpty())

                                {

                                    // significantDigits receives the precision digits of each range in turn.
                                    paramValue = rng.ValueString(true, out significantDigits);

                                }
                            }
                        }
                    }

                    else if (param.GetType() == typeof(RangeCollectionParameter))

                    {

                        // Each non-null, non-empty range becomes its own Parameter element under
                        // the same Name. paramValue is cleared after each one so the shared write
                        // at the end adds nothing.
                        IRangeCollectionParameter rcp = param as IRangeCollectionParameter;

                        foreach (IRange r in rcp.Value)

                        {
                            if ((r != null) && !r.IsEmpty())

                            {

                                paramValue = r.ValueString(true, out significantDigits);
                                m_xmlTextWriter.WriteStartElement("Parameter");
                                m_xmlTextWriter.WriteElementString("Name", paramName);
                                m_xmlTextWriter.WriteElementString("Value", paramValue);
                                m_xmlTextWriter.WriteEndElement();
                                paramValue = null;
                            }
                        }

                    }

                    else if (param.GetType() == typeof(DeviceDelayInfoParameter))

                    {

                        // Only one element is written. When the delay is unused, the name gets "
                        // use delay" and the value is the bool text "False". Otherwise the name
                        // gets " delay time" and the value is the formatted delay.
                        IDeviceDelayInfoParameter ddip = param as IDeviceDelayInfoParameter;
                        if (ddip != null)
                        {
                            if (ddip.Used == false)
                            {
                                m_xmlTextWriter.WriteStartElement("Parameter");
                                m_xmlTextWriter.WriteElementString("Name", paramName + " use delay");
                                m_xmlTextWriter.WriteElementString("Value", ddip.Used.ToString());
                                m_xmlTextWriter.WriteEndElement();
                            }
                            else
                            {
                                m_xmlTextWriter.WriteStartElement("Parameter");
                                m_xmlTextWriter.WriteElementString("Name", paramName + " delay time");
                                m_xmlTextWriter.WriteElementString("Value", ddip.DelayValueString());
                                m_xmlTextWriter.WriteEndElement();
                            }

                        }
                        paramValue = null;
                            
                    }

                    else if (param.GetType() == typeof(SpeciesDefinitionListParameter))

                    {
                        // A heading element with the display name and an empty Value comes first
                        // when the display name is non-empty. Only active species follow; inactive
                        // ones are left out.
                        SpeciesDefinitionListParameter sdlp = param as SpeciesDefinitionListParameter;

                        if (sdlp.DisplayName.ToString() != "")
                        {
                            m_xmlTextWriter.WriteStartElement("Parameter");
                            m_xmlTextWriter.WriteElementString("Name", sdlp.DisplayName.ToString() );
                            m_xmlTextWriter.WriteElementString("Value", "");
                            m_xmlTextWriter.WriteEndElement();
                        }
                        
                        foreach (ISpeciesDefinition sDef in sdlp.Value)

                        {
                            if (sDef.Active)
                            {
                                m_xmlTextWriter.WriteStartElement("Parameter");
                                m_xmlTextWriter.WriteElementString("Name", BaseUtilities.GetResourceString("Modifier", true));
                                paramValue = sDef.ModifierFormula.ToString();
                                string writeValue = String.Empty;
                                // Adducts get a leading "+", losses a leading "-", and other
                                // species types the bare formula text. A formula written as "H"
                                // for an adduct therefore becomes "+H".
                                if (sDef.SpeciesType == SpeciesType.Adduct)
                                {
                                    writeValue = "+" + paramValue;
                                }
                                else if (sDef.SpeciesType == SpeciesType.Loss)
                                {
                                    writeValue = "-" + paramValue;
                                }
                                else
                                {
                                    writeValue = paramValue;
                                }
                                m_xmlTextWriter.WriteElementString("Value", writeValue);
                                m_xmlTextWriter.WriteEndElement();
                            }
                        }

                        paramValue = null;

                    }

                    else if (param.GetType() == typeof(ElementLimitListParameter))
                    {
                        // As with the species list, an optional heading row comes first. Then each
                        // element limit is written with the element as Name and its minimum and
                        // maximum, in invariant number format, filled into the Min_to_Max resource
                        // format.
                        ElementLimitListParameter elParam = param as ElementLimitListParameter;
                        if (param.DisplayName.ToString() != "")
                        {
                            m_xmlTextWriter.WriteStartElement("Parameter");
                            m_xmlTextWriter.WriteElementString("Name", param.DisplayName.ToString());
                            m_xmlTextWriter.WriteElementString("Value", "");
                            m_xmlTextWriter.WriteEndElement();
                        }
                        foreach (IElementLimit li in elParam.Value)
                        {
                            string elementName = li.Element;
                            string limitRange = string.Format(CultureInfo.InvariantCulture, Resources.Min_to_Max, li.MinimumNumber.ToString(NumberFormatInfo.InvariantInfo), li.MaximumNumber.ToString(NumberFormatInfo.InvariantInfo));

                            m_xmlTextWriter.WriteStartElement("Parameter");
                            m_xmlTextWriter.WriteElementString("Name", elementName);
                            m_xmlTextWriter.WriteElementString("Value", limitRange);
                            m_xmlTextWriter.WriteEndElement();
                        }
                        paramValue = null;
                    }
                    else

                    {

                        // Every other parameter type is written as its ValueString through the
                        // shared write below.
                        paramValue = param.ValueString;

                    }



                    // Reached for every leaf parameter; only branches that left text in paramValue
                    // produce an element here.
                    if (paramValue != null)

                    {
                        m_xmlTextWriter.WriteStartElement("Parameter");
                        m_xmlTextWriter.WriteElementString("Name", paramName);
                        m_xmlTextWriter.WriteElementString("Value", paramValue);
                        m_xmlTextWriter.WriteEndElement();
                    }
                }
            }
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteParameters exit");
        }

        /// <summary>
        /// Writes a single AcquisitonMethod element with the next item number, an AnalysisID of "1"
        /// and an empty FullPath. Returns startingItemNumber + 1.
        /// </summary>
        public int WriteAcqMethod(IPSetReportCommand paramSet, int startingItemNumber)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteAcqMethod entered");
            CheckStatus();
            int itemNumber = startingItemNumber + 1;
            m_xmlTextWriter.WriteStartElement("AcquisitonMethod");
            m_xmlTextWriter.WriteElementString("ItemID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
            m_xmlTextWriter.WriteElementString("AnalysisID", "1");
            m_xmlTextWriter.WriteElementString("FullPath", "");
            m_xmlTextWriter.WriteEndElement();
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteAcqMethod exit");
            return itemNumber;
        }

        /// <summary>
        /// For MSActuals contents, writes one MSActuals element per row of each selected spectrum's
        /// actuals table. Nodes whose inner object is not an IMassSpectrum, or that have no
        /// actuals, are skipped. The counter moves by two for each spectrum with actuals and the
        /// rows use the second number: start 3 gives ItemID 5 to every row of the first spectrum
        /// and returns 5, or 7 after two spectra.
        /// </summary>
        public int WriteMSActuals(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteMSActuals entered");
            CheckStatus();
            int itemNumber = startingItemNumber;
            if (paramSet.SelectedContents == ReportContents.MSActuals)
            {
                foreach (IDataItem node in selectednodes)
                {
                    IMassSpectrum massSpectrum = node.InnerDataObject as IMassSpectrum;
                    if (massSpectrum != null)
                    {
                        if (massSpectrum.MSActualsInfo != null)
                        {
                            itemNumber++;
                            int dataSourceId = node.DataSourceID;
                            if (m_xmlTextWriter != null)
                            {
                                itemNumber++;
                                DataSet msactualsDataSet = massSpectrum.MSActualsInfo.MSActuals;
                                DataTable tableMSActuals = msactualsDataSet.Tables[0];
                                foreach (DataRow dRow in tableMSActuals.Rows)
                                {
                                    m_xmlTextWriter.WriteStartElement("MSActuals");
                                    // Row columns are read by position: 0 is the name, 2 the
                                    // value, 3 the unit and 4 the category; column 1 is not
                                    // written. The spectrum's acquisition time is repeated on
                                    // every row.
                                    m_xmlTextWriter.WriteElementString("AcquisitionTime", massSpectrum.MSActualsInfo.AcquisitionTime.ToString(NumberFormatInfo.InvariantInfo));
                                    m_xmlTextWriter.WriteElementString("ItemID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
                                    m_xmlTextWriter.WriteElementString("AnalysisID", dataSourceId.ToString(NumberFormatInfo.InvariantInfo));
                                    m_xmlTextWriter.WriteElementString("DisplayName", dRow.ItemArray[0].ToString()); // Name
                                    m_xmlTextWriter.WriteElementString("DisplayValue", dRow.ItemArray[2].ToString()); // Value
                                    m_xmlTextWriter.WriteElementString("Unit", dRow.ItemArray[3].ToString()); // units
                                    m_xmlTextWriter.WriteElementString("Category", dRow.ItemArray[4].ToString()); // category
                                    m_xmlTextWriter.WriteEndElement();
                                }
                            }
                        }
                    }
                }
            }
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteMSActuals exit");
            return itemNumber;
        }

        /// <summary>
        /// Writes one Compound element per selected node whose DataObj is an ICompound, with its
        /// result attributes as child elements. All compounds share one ItemID, because the counter
        /// rises only at the first compound. Start 4 gives ItemID 5 to every compound and returns
        /// 5; with no compounds the start is returned.
        /// </summary>
        public int WriteCompoundTable(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteCompoundTable entered");
            CheckStatus();
            if (m_xmlTextWriter == null)
            {
                return startingItemNumber;
            }

            bool firstCompound = true;
            int itemID = startingItemNumber;
            foreach (IDataItem node in selectednodes)
            {
                ICompound compound = node.DataObj as ICompound;
                if (compound != null)
                {
                    IResultAttributeDefinitions attributeDefinitions = compound;
                    IResultAttributes attributes = compound;
                    if (attributeDefinitions != null && attributes != null)
                    {
                        if (firstCompound)
                        {
                            firstCompound = false;
                            itemID++;
                        }
                        m_xmlTextWriter.WriteStartElement("Compound");
                        m_xmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
                        // CompoundID is the compound's own number, and AnalysisID is the node's
                        // data source ID.
                        m_xmlTextWriter.WriteElementString("CompoundID", compound.CompoundNumber.ToString(NumberFormatInfo.InvariantInfo));
                        m_xmlTextWriter.WriteElementString("AnalysisID", node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
                        WriteResultAttributesInXML(compound);
                        m_xmlTextWriter.WriteEndElement();
                    }
                }
            }

            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteCompoundTable exit");
            return itemID;
        }

        /// <summary>
        /// Writes each selected chromatogram or spectrum as an image reference, then either its raw
        /// plot data or its peak tables, depending on reportStyleType and the destination. Nodes
        /// are walked twice: anchored plots in the first pass and the rest in the second, so
        /// anchored plots come first. Each handled node takes the next ItemID, which is also passed
        /// to image creation, and the last ItemID used is returned.
        /// </summary>
        public int WriteDataItems(IAppState appState, IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber, string reportPath, ReportStyleType reportStyleType, double xMin, double xMax)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteDataItems entered");
            CheckStatus();
            bool first = true;
            bool plotAnchored = false;
            int itemID = startingItemNumber;
            // Run through this twice so any locked plots will print first
            for (int loop = 0; loop <= 1; loop++)
            {
                foreach (IDataItem node in selectednodes)
                {
                    IPlotPreferences plotPref = node.DisplayPreferences as IPlotPreferences;
                    if (plotPref != null)
                    {
                        // plotAnchored is not reset per node, so a node without IPlotPreferences
                        // takes the anchored value left by the node before it, or false at the
                        // very start.
                        plotAnchored = plotPref.Anchored;
                    }
                    // first is true in the first pass and false in the second, which decides
                    // whether anchored or unanchored nodes are taken.
                    if (plotAnchored == first)
                    {
                        // Check if the node is a chrom first..
                        IChromatogram chrom = node.DataObj as IChromatogram;

                        // Also check if the node is a spectrum..
                        ISpectrum spectrum = node.InnerDataObject as ISpectrum;

                        // The chromatogram is taken from DataObj and the spectrum from
                        // InnerDataObject. Nodes that are neither are skipped without using a
                        // number.
                        if (chrom != null || spectrum != null)
                        {
                            itemID++;
                            // CompoundID and ItemType come from ReportGenerator for this node and
                            // are repeated in every element written for it.
                            int substanceID = ReportGenerator.GetDataItemCompoundID(appState, node);

                            string itemType = ReportGenerator.GetDataItemType(appState, node);

                            string TitleName = null;
                            if (chrom != null)

                            {
                                TitleName = node.DisplayPreferences.Description;

                            }

                            else if (spectrum != null)
                            {
                                TitleName = node.DisplayPreferences.Description;
                            }

                            bool createPlotImage = false;

                            bool includePlotXML = false;


                            // ArcherChromSpecReport always gets an image. ArcherCompoundReport
                            // gets raw plot XML for the Archer destinations and an image for the
                            // other destinations listed. Any other combination gets neither and
                            // goes straight to the peak tables below.
                            if (reportStyleType == ReportStyleType.ArcherChromSpecReport)
                            {
                                createPlotImage = true;
                            }



                            if (reportStyleType == ReportStyleType.ArcherCompoundReport)

                            {

                                switch (paramSet.SelectedDestination)
                                {
                                    case ReportDestination.Archer:
                                    case ReportDestination.ArcherPdaToPdf:
                                        includePlotXML = true;
                                        break;

                                    case ReportDestination.Excel:
                                        createPlotImage = true;
                                        break;

                                    case ReportDestination.Export:
                                        createPlotImage = true;
                                        break;

                                    case ReportDestination.Html:
                                        createPlotImage = true;
                                        break;

                                    case ReportDestination.Rtf:
                                        createPlotImage = true;
                                        break;

                                    case ReportDestination.Pdf:
                                        createPlotImage = true;
                                        break;

                                    case ReportDestination.XML:
                                        createPlotImage = true;
                                        break;

                                    default:
                                        break;
                                }

                            }



                            if (createPlotImage)
                            {

                                // Only the file name of the created graphic goes into the File
                                // element, not its directory. An empty name writes no image
                                // element, but the item number stays used.
                                string graphicFilename = ReportGenerator.CreateDataItemGraphic(appState, node, reportPath, itemID, paramSet.SelectedDestination, reportStyleType, xMin, xMax);
                                graphicFilename = System.IO.Path.GetFileName(graphicFilename);
                                if (m_xmlTextWriter != null && graphicFilename.Length > 0)
                                {
                                    if (chrom != null)
                                    {
                                        m_xmlTextWriter.WriteStartElement("ChromImage");
                                    }
                                    else
                                    {
                                        m_xmlTextWriter.WriteStartElement("SpecImage");
                                    }

                                    // DataObj must be an IFXData here, because Title is read
                                    // without a null check.
                                    IFXData ifxData = node.DataObj as IFXData;

                                    m_xmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
                                    m_xmlTextWriter.WriteElementString("ItemType", itemType);
                                    m_xmlTextWriter.WriteElementString("CompoundID", substanceID.ToString(NumberFormatInfo.InvariantInfo));
                                    m_xmlTextWriter.WriteElementString("AnalysisID", node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
                                    m_xmlTextWriter.WriteElementString("Title", ifxData.Title);
                                    m_xmlTextWriter.WriteElementString("File", graphicFilename);
                                    m_xmlTextWriter.WriteEndElement();
                                }
                            }

                            // The xml for this node must also be written if the report contents was specified as chromatograms and spectra. (QualReport data items routine only writes out the plot xmland the peak list xml if specifically requested).
                            if (m_xmlTextWriter != null)
                            {
                                IFXData ifxData = node.DataObj as IFXData;

                                // In report mode each item gets a ChromRawData or SpecRawData
                                // element with its IDs and the plot's own XML, closed here. In
                                // export mode no ID elements are written, and the data comes from
                                // the node's inner object through MsExImAdapter.
                                if (includePlotXML)
                                {
                                    if (chrom != null)
                                    {
                                        m_xmlTextWriter.WriteStartElement("ChromRawData");
                                    }
                                    else if (!m_forExport)
                                    {
                                        m_xmlTextWriter.WriteStartElement("SpecRawData");
                                    }

                                    if (!m_forExport)
                                    {
                                        m_xmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
                                        m_xmlTextWriter.WriteElementString("ItemType", itemType);

                                        m_xmlTextWriter.WriteElementString("CompoundID", substanceID.ToString(NumberFormatInfo.InvariantInfo));
                                        m_xmlTextWriter.WriteElementString("AnalysisID", node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
                                        m_xmlTextWriter.WriteElementString("Title", ifxData.Title);
                                    }

                                    if (m_forExport)
                                    {
                                        ifxData = node.InnerDataObject as IFXData;
                                        MsExImAdapter exportTransformer = new MsExImAdapter(ifxData);
                                        exportTransformer.WriteToXml(m_xmlTextWriter);
                                    }
                                    else
                                    {
                                        // WriteXML writes inside the element opened above, which
                                        // is closed right after it.
                                        ifxData.WriteXML(m_xmlTextWriter);
                                        m_xmlTextWriter.WriteEndElement();
                                    }

                                }

                                else
                                {
                                    // Without a peak list nothing more is written for this item,
                                    // though its ItemID has already been used.
                                    if (ifxData.PeakList != null)
                                    {
                                        IPeakList peakList = ifxData.PeakList;

                                        // The peak list must also implement IItemHighlighting.
                                        // Otherwise an InvalidCastException propagates out of
                                        // WriteDataItems.
                                        IItemHighlighting itemHighlighting = peakList as IItemHighlighting;
                                        if (itemHighlighting == null)
                                        {
                                            throw new InvalidCastException("Error Casting peakList to iItemHighlighting.");
                                        }

                                        List<int> highlightedItems = itemHighlighting.GetHighLightedItems();

                                        bool useHighlightedItems = false;
                                        bool setPeaklistSize = false;

                                        // The highlighted-only filter is applied per peak further
                                        // below, unless spectral peak limiting replaces the list.
                                        if (paramSet.ResultsToInclude == ContentToInclude.HighlightedResultsOnly)
                                            useHighlightedItems = true;
                                        // Chromatograms also get list-level output: a
                                        // ChromPeakHeader with every supported attribute that has
                                        // a value, then optional signal-to-noise and spike
                                        // elements. These are written before the individual peaks.
                                        if (chrom != null)
                                        {
                                            IResultAttributes resultAttributePeaklist = peakList as IResultAttributes;
                                            if (resultAttributePeaklist == null)
                                            {
                                                throw new InvalidCastException("Error casting Peaklist to IResultAttributes.");
                                            }
                                            List<ResultAttribute> peakListAttributeList = peakList.PeakListAttributeDefinitions.SupportedAttributes;
                                            m_xmlTextWriter.WriteStartElement("ChromPeakHeader");
                                            m_xmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
                                            m_xmlTextWriter.WriteElementString("ItemType", itemType);
                                            m_xmlTextWriter.WriteElementString("CompoundID", substanceID.ToString(NumberFormatInfo.InvariantInfo));
                                            m_xmlTextWriter.WriteElementString("AnalysisID", node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));

                                            foreach (ResultAttribute attr in peakListAttributeList)
                                            {
                                                string attributeName = attr.ToString();
                                                if (resultAttributePeaklist.HasValue(attr))
                                                {
                                                    string attributeValue = resultAttributePeaklist.ValueString(attr);
                                                    m_xmlTextWriter.WriteElementString(attributeName, attributeValue);
                                                }
                                            }
                                            m_xmlTextWriter.WriteEndElement();

                                            if (ifxData.NoiseResult != null)
                                            {
                                                m_xmlTextWriter.WriteStartElement("SignalToNoiseResults");
                                                m_xmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
                                                m_xmlTextWriter.WriteElementString("ItemType", itemType);
                                                m_xmlTextWriter.WriteElementString("CompoundID", substanceID.ToString(NumberFormatInfo.InvariantInfo));
                                                m_xmlTextWriter.WriteElementString("AnalysisID", node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
                                                m_xmlTextWriter.WriteElementString("NoiseType", ifxData.NoiseResult.NoiseType.ToString());
                                                m_xmlTextWriter.WriteElementString("SignalDefinition", ifxData.NoiseResult.SignalType.ToString());
                                                m_xmlTextWriter.WriteElementString("NoiseMultiplier", ifxData.NoiseResult.NoiseMultiplier.ToString(NumberFormatInfo.InvariantInfo));
                                                m_xmlTextWriter.WriteElementString("NoiseValue", ifxData.NoiseResult.NoiseValue.ToString(NumberFormatInfo.InvariantInfo));

                                                // Each noise region is written as a NoiseRegion
                                                // child with its Min as Start and its Max as End, in
                                                // invariant format.
                                                foreach (IMinMaxRange mmr in ifxData.NoiseResult.NoiseRegions)
                                                {
                                                    m_xmlTextWriter.WriteStartElement("NoiseRegion");
                                                    m_xmlTextWriter.WriteElementString("Start", mmr.Min.ToString(NumberFormatInfo.InvariantInfo));
                                                    m_xmlTextWriter.WriteElementString("End", mmr.Max.ToString(NumberFormatInfo.InvariantInfo));
                                                    m_xmlTextWriter.WriteEndElement();
                                                }


                                                m_xmlTextWriter.WriteEndElement();
                                            }
                                            // The SpikesCount value must be a boxed int for the
                                            // cast. A count of zero or less writes nothing, and a
                                            // SpikesList that is not a List<Spike> leaves an empty
                                            // PeakSpikes element holding only the IDs.
                                            if ((peakList != null) && (resultAttributePeaklist.HasValue(ResultAttribute.SpikesCount)))
                                            {
                                                int spikeCount = (int)resultAttributePeaklist.Value(ResultAttribute.SpikesCount);
                                                if (spikeCount > 0)
                                                {
                                                    m_xmlTextWriter.WriteStartElement("PeakSpikes");
                                                    m_xmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
                                                    m_xmlTextWriter.WriteElementString("ItemType", itemType);
                                                    m_xmlTextWriter.WriteElementString("CompoundID", substanceID.ToString(NumberFormatInfo.InvariantInfo));
                                                    m_xmlTextWriter.WriteElementString("AnalysisID", node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
                                                    List<Spike> spikeList = resultAttributePeaklist.Value(ResultAttribute.SpikesList) as List<Spike>;
                                                    if (spikeList != null)
                                                    {
                                                        foreach (Spike spike in spikeList)
                                                        {
                                                            m_xmlTextWriter.WriteStartElement("Spike");
                                                            m_xmlTextWriter.WriteElementString("PointNumber", spike.PointNumber.ToString(NumberFormatInfo.InvariantInfo));
                                                            m_xmlTextWriter.WriteElementString("OriginalYValue", spike.OriginalYValue.ToString(NumberFormatInfo.InvariantInfo));
                                                            m_xmlTextWriter.WriteElementString("ReplaceYValue", spike.ReplaceYValue.ToString(NumberFormatInfo.InvariantInfo));
                                                            m_xmlTextWriter.WriteEndElement();
                                                        }
                                                    }
                                                    m_xmlTextWriter.WriteEndElement();
                                                }
                                            }

                                        }
                                        // Spectral peak limiting applies only to spectra sent to
                                        // the XML, Pdf or Html destinations. It works on a clone,
                                        // so the node's own peak list is left unchanged.
                                        if (paramSet.SelectedDestination == ReportDestination.XML || paramSet.SelectedDestination == ReportDestination.Pdf || paramSet.SelectedDestination == ReportDestination.Html)
                                        {
                                            if (spectrum != null && paramSet.EnableSpectralPeakLimit)
                                            {
                                                IPeakList clonedPeakList = peakList.Clone();
                                                ISortByAttribute sortAndHideIFace = clonedPeakList as ISortByAttribute;
                                                if (sortAndHideIFace == null)
                                                {
                                                    throw new InvalidCastException("Error casting peaklist to ISortByAttribute.");
                                                }
                                                IPeakHiding hideIFace = clonedPeakList as IPeakHiding;
                                                if (hideIFace == null)
                                                {
                                                    throw new InvalidCastException("Error casting peaklist to IPeakHiding.");
                                                }


                                                // When the list exceeds the limit, it is sorted by
                                                // abundance and reversed, entries from the limit
                                                // index to the end are hidden, and the list is
                                                // sorted back by MZ. With 120 peaks and a limit of
                                                // 50, indices 50 to 119 are hidden.
                                                if (clonedPeakList.Count > paramSet.SpectralPeakLimit)
                                                {

                                                    sortAndHideIFace.Sort(ResultAttribute.Abundance);
                                                    sortAndHideIFace.Reverse();
                                                    // A negative limit is clamped to zero, which hides
                                                    // every index from 0 to the end.
                                                    int count = (int)paramSet.SpectralPeakLimit;
                                                    if (count < 0)
                                                    {
                                                        count = 0;
                                                    }
                                                    hideIFace.HideByIdx(count, clonedPeakList.Count - 1);
                                                    sortAndHideIFace.Sort(ResultAttribute.MZ);
                                                }
                                                peakList = clonedPeakList;
                                                // Setting this makes every peak of the clone
                                                // eligible below, overriding the highlighted-only
                                                // filter.
                                                setPeaklistSize = true;
                                            }
                                        }
                                        // peakID counts only the peaks actually written, starting
                                        // at 1 for each item, so PeakID values have no gaps even
                                        // when peaks are filtered out.
                                        int peakID = 0;
                                        IPeakListAttributeDefinitions pListAttrDef = peakList.PeakAttributeDefinitions;
                                        List<ResultAttribute> peakAttributeList = pListAttrDef.SupportedAttributes;
                                        int totalPeaks = peakList.Count;
                                        for (int count = 0; count < totalPeaks; count++)
                                        {
                                            bool writeResult = false;
                                            if (setPeaklistSize)
                                            {
                                                writeResult = true;
                                            }
                                            else if (!useHighlightedItems)
                                            {
                                                writeResult = true;
                                            }
                                            else
                                            {
                                                // Each peak's ID is searched for linearly in the
                                                // highlighted list, so the cost grows with the
                                                // number of peaks times the number of highlights.
                                                for (int highlightIndex = 0; highlightIndex < highlightedItems.Count; highlightIndex++)
                                                {
                                                    if (highlightedItems[highlightIndex] == peakList[count].ID)
                                                    {
                                                        writeResult = true;
                                                        break;
                                                    }
                                                }
                                            }

                                            if (writeResult)
                                            {
                                                peakID++;
                                                if (chrom != null)
                                                {
                                                    m_xmlTextWriter.WriteStartElement("ChromPeak");
                                                }
                                                else
                                                {
                                                    m_xmlTextWriter.WriteStartElement("SpecPeak");
                                                }
                                                m_xmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
                                                m_xmlTextWriter.WriteElementString("ItemType", itemType);
                                                m_xmlTextWriter.WriteElementString("CompoundID", substanceID.ToString(NumberFormatInfo.InvariantInfo));
                                                m_xmlTextWriter.WriteElementString("AnalysisID", node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
                                                m_xmlTextWriter.WriteElementString("PeakID", peakID.ToString(NumberFormatInfo.InvariantInfo));

                                                m_xmlTextWriter.WriteElementString("Title", ifxData.Title);

                                                IPeak peak = peakList[count];
                                                IResultAttributes attrs = peak as IResultAttributes;
                                                if (attrs == null)
                                                {
                                                    throw new InvalidCastException("Error casting peak to IResultAttributes.");
                                                }
                                                foreach (ResultAttribute attr in peakAttributeList)
                                                {
                                                    if (attrs.HasValue(attr))
                                                    {
                                                        string attributeValue;
                                                        if (peak != null)
                                                        {
                                                            // Compound and custom report styles write the
                                                            // formatted ValueString. Other styles write the raw
                                                            // value's ToString, which for numbers follows the
                                                            // current culture rather than the invariant format
                                                            // used elsewhere.
                                                            if (reportStyleType == ReportStyleType.ArcherCompoundReport || reportStyleType == ReportStyleType.ArcherCustomReport)
                                                            {
                                                                attributeValue = attrs.ValueString(attr);
                                                            }
                                                            else
                                                            {
                                                                attributeValue = attrs.Value(attr).ToString();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            attributeValue = attrs.Value(attr).ToString();
                                                        }

                                                        string attributeName = attr.ToString();
                                                        m_xmlTextWriter.WriteElementString(attributeName, attributeValue);
                                                    }
                                                }
                                                m_xmlTextWriter.WriteEndElement();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Switches the second pass to the unanchored nodes.
                first = false;
            }

            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteDataItems exit");
            return itemID;
        }
        /// <summary>
        /// Creates one overlaid image for all selected nodes and references it in a single
        /// ChromImage or SpecImage element, chosen by whether the first node is a chromatogram. The
        /// image is created with the starting number but written with that number plus one: start 8
        /// passes 8 to image creation, writes ItemID 9 and returns 9. An empty returned path writes
        /// nothing and keeps the start.
        /// </summary>
        public int WriteOverlaidGraphics(IAppState appState, IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber, string reportPath, ReportStyleType reportStyleType)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteOverlaidGraphics entered");
            CheckStatus();
            int itemNumber = startingItemNumber;
            if (selectednodes != null)
            {
                string sFile = ReportGenerator.CreateDataItemOverlaidGraphic(appState, selectednodes, paramSet.TopPlotID, reportPath, itemNumber, paramSet.SelectedDestination, reportStyleType);

                if (sFile != "")
                {
                    itemNumber++;

                    sFile = System.IO.Path.GetFileName(sFile);
                    if (m_xmlTextWriter != null)
                    {
                        if (sFile.Length > 0)
                        {
                            IChromatogram chrom = selectednodes[0].DataObj as IChromatogram;
                            if (chrom != null)
                            {
                                m_xmlTextWriter.WriteStartElement("ChromImage");
                            }
                            else
                            {
                                m_xmlTextWriter.WriteStartElement("SpecImage");
                            }
                            m_xmlTextWriter.WriteElementString("ItemID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
                            int compoundID = -1;
                            // The overlay is not tied to one compound, so CompoundID is written as
                            // -1. AnalysisID comes from the first node only.
                            m_xmlTextWriter.WriteElementString("CompoundID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
                            m_xmlTextWriter.WriteElementString("AnalysisID", selectednodes[0].DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
                            m_xmlTextWriter.WriteElementString("Title", "Overlaid Graphics");
                            m_xmlTextWriter.WriteElementString("File", sFile);
                            m_xmlTextWriter.WriteEndElement();

                        }
                    }
                }

            }
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteOverlaidGraphics exit");
            return itemNumber;
        }

        /// <summary>
        /// Writes the count supplied by the caller in a Summary element and returns
        /// startingItemNumber unchanged, since no item number is used.
        /// </summary>
        public int WriteSummaryInfomation(int totalDataItems, int startingItemNumber)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteSummaryInfomation entered");
            CheckStatus();

            m_xmlTextWriter.WriteStartElement("Summary");
            m_xmlTextWriter.WriteElementString("Items", totalDataItems.ToString(NumberFormatInfo.InvariantInfo));
            m_xmlTextWriter.WriteEndElement();
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteSummaryInfomation exit");
            return startingItemNumber;

        }


        /// <summary>
        /// Writes a Mass element per formula calculator result, each holding its attributes and one
        /// Formula element per candidate, which in turn holds a FormulaMSDetails element per MS
        /// detail. Traced from start 10: the counter skips to 11 and the first mass takes 12. If
        /// any of that mass's formulas has MS details, formulas take 13, 14 and so on; otherwise
        /// they all share 13. One mass with two detailed formulas returns 15.
        /// </summary>
        public int WriteFormulaTable(IPSetReportCommand paramSet, IFormulaCalculatorResults formulaResults, int analysisId, int startingItemNumber)
        {
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteFormulaTable entered");
            CheckStatus();
            if (m_xmlTextWriter == null)
            {
                return startingItemNumber;
            }
            int itemNumber = startingItemNumber;

            itemNumber++;
            for (int massCount = 0; massCount < formulaResults.Count; massCount++)
            {
                itemNumber++;
                int massId = itemNumber;
                IFormulaList massResult = formulaResults[massCount];
                m_xmlTextWriter.WriteStartElement("Mass");
                m_xmlTextWriter.WriteElementString("AnalysisID", analysisId.ToString(NumberFormatInfo.InvariantInfo));
                m_xmlTextWriter.WriteElementString("ItemID", massId.ToString(NumberFormatInfo.InvariantInfo));
                WriteResultAttributesInXML(massResult);
                // Decided once per mass: one formula with MS details is enough for every formula
                // of that mass to get its own FormulaID.
                bool writeMSDetails = false;
                foreach (IFormula formula in massResult)
                {
                    if (formula.Count > 0)
                    {
                        writeMSDetails = true;
                        break;
                    }
                }
                itemNumber++;
                for (int formulaCount = 0; formulaCount < massResult.Count; formulaCount++)
                {
                    int formulaId = itemNumber;
                    if (writeMSDetails)
                    {
                        itemNumber++;
                    }
                    IFormula formula = massResult[formulaCount];
                    m_xmlTextWriter.WriteStartElement("Formula");
                    m_xmlTextWriter.WriteElementString("AnalysisID", analysisId.ToString(NumberFormatInfo.InvariantInfo));
                    // Formula and detail elements repeat the mass's ItemID, and details also
                    // repeat their FormulaID, so each child can be joined back to its parent by
                    // these values.
                    m_xmlTextWriter.WriteElementString("ItemID", massId.ToString(NumberFormatInfo.InvariantInfo));
                    m_xmlTextWriter.WriteElementString("FormulaID", formulaId.ToString(NumberFormatInfo.InvariantInfo));
                    WriteResultAttributesInXML(formula);
                    for (int formulaMSCount = 0; formulaMSCount < formula.Count; formulaMSCount++)
                    {
                        IFormulaMsDetail msDetail = formula[formulaMSCount];
                        m_xmlTextWriter.WriteStartElement("FormulaMSDetails");
                        m_xmlTextWriter.WriteElementString("AnalysisID", analysisId.ToString(NumberFormatInfo.InvariantInfo));
                        m_xmlTextWriter.WriteElementString("ItemID", massId.ToString(NumberFormatInfo.InvariantInfo));
                        m_xmlTextWriter.WriteElementString("FormulaID", formulaId.ToString(NumberFormatInfo.InvariantInfo));
                        WriteResultAttributesInXML(msDetail);
                        m_xmlTextWriter.WriteEndElement();
                    }
                    m_xmlTextWriter.WriteEndElement();
                }
                m_xmlTextWriter.WriteEndElement();
            }



            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteFormulaTable exit");
            return itemNumber;
        }


        /// <summary>
        /// Writes a MassCalculator element for the last parameter set in massCalc. It holds the
        /// base formula, the comparison m/z or the None resource text, and one MassCalculatorResult
        /// per result, all sharing one ItemID: start 3 gives ItemID 5 and returns 5. massCalc must
        /// hold at least one set, and its Result must be an IMassCalculatorResults, or the indexing
        /// or the loop throws.
        /// </summary>
        public int WriteMassTable(IPSetReportCommand paramSet, PsetStackAndResults<PSetMassCalculator, MassCalculatorResults> massCalc, int analysisId, int startingItemNumber)
        {
            CheckStatus();
            if (m_xmlTextWriter == null)
            {
                return startingItemNumber;
            }
            int itemNumber = startingItemNumber;

            itemNumber++;
            m_xmlTextWriter.WriteStartElement("MassCalculator");
            PSetMassCalculator pset = massCalc[massCalc.Count - 1];
            m_xmlTextWriter.WriteElementString("BaseFormula", pset.BaseFormula);
            if (pset.CompareMasses)
            {
                // The comparison m/z is written in invariant format only when CompareMasses is
                // set.
                m_xmlTextWriter.WriteElementString("ComparisonMz", pset.ComparisonMz.ToString(NumberFormatInfo.InvariantInfo));
            }
            else
            {
                m_xmlTextWriter.WriteElementString("ComparisonMz", Resources.None);
            }

            itemNumber++;
            IMassCalculatorResults massCalcResults = massCalc.Result as IMassCalculatorResults;
            for (int i = 0; i < massCalcResults.Count; i++)
            {
                m_xmlTextWriter.WriteStartElement("MassCalculatorResult");
                m_xmlTextWriter.WriteElementString("AnalysisID", analysisId.ToString(NumberFormatInfo.InvariantInfo));
                m_xmlTextWriter.WriteElementString("ItemID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
                WriteResultAttributesInXML(massCalcResults[i]);
                m_xmlTextWriter.WriteEndElement();
            }


            m_xmlTextWriter.WriteEndElement();

            return itemNumber;
        }

        /// <summary>
        /// For each selected node, takes the formula calculator results from the IFXData result
        /// list, or from the compound's when DataObj is not an IFXData. For each highlighted
        /// formula it writes one FormulaMSMSDetails element per MS/MS detail. Each highlighted
        /// formula takes the next item number, even one with no details, and the last number is
        /// returned.
        /// </summary>
        public int WriteFormulaMSMSDetailsTable(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber)
        {
            CheckStatus();
            if (m_xmlTextWriter == null)
            {
                return startingItemNumber;
            }
            int itemNumber = startingItemNumber;
            foreach (IDataItem node in selectednodes)
            {
                IFXData ifxData = node.DataObj as IFXData;
                ICompound compound = node.DataObj as ICompound;
                IResultList resultList = null;
                if (ifxData != null)
                {
                    resultList = ifxData.ResultList;
                } else if (compound != null)
                {
                    resultList = compound.ResultList;
                }

                if (resultList != null)
                {
                    IFormulaCalculatorResults formulaResults = resultList.ResultOfType(typeof(IFormulaCalculatorResults)) as IFormulaCalculatorResults;
                    if (formulaResults != null)
                    {
                        for (int massCount = 0; massCount < formulaResults.Count; massCount++)
                        {
                            IFormulaList massResult = formulaResults[massCount];
                            if (massResult != null)
                            {
                                for (int formulaCount = 0; formulaCount < massResult.Count; formulaCount++)
                                {
                                    IFormula formula = massResult[formulaCount];
                                    if (formula != null)
                                    {
                                        if (formula.Highlighted)
                                        {
                                            itemNumber++;
                                            List<IFormulaMsMsDetail> msmsDetails = formula.MsMsDetails;
                                            if (msmsDetails != null)
                                            {
                                                for (int msmsCount = 0; msmsCount < msmsDetails.Count; msmsCount++)
                                                {
                                                    m_xmlTextWriter.WriteStartElement("FormulaMSMSDetails");
                                                    m_xmlTextWriter.WriteElementString("AnalysisID", node.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
                                                    m_xmlTextWriter.WriteElementString("ItemID", itemNumber.ToString(NumberFormatInfo.InvariantInfo));
                                                    // With OnlyVisibleColumns and a non-empty
                                                    // ColumnNames list, only those attributes are
                                                    // written, in list order. Every name must match a
                                                    // ResultAttribute member, or Enum.Parse throws and
                                                    // the section stops part way.
                                                    if ((paramSet.OnlyVisibleColumns) && (paramSet.ColumnNames != null) && (paramSet.ColumnNames.Count > 0))
                                                    {
                                                        WriteResultAttributesInXML(msmsDetails[msmsCount], paramSet.ColumnNames.ToArray());
                                                    }
                                                    else
                                                    {
                                                        WriteResultAttributesInXML(msmsDetails[msmsCount]);
                                                    }
                                                    m_xmlTextWriter.WriteEndElement();
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }

                    }
                }
            }
            return itemNumber;
        }


        /// <summary>
        /// Writes every attribute the container supports and has a value for, in the order of
        /// SupportedAttributes.
        /// </summary>
        private void WriteResultAttributesInXML(object container)
        {
            WriteResultAttributesInXML(container, null);
        }

        /// <summary>
        /// Each chosen attribute becomes an element named after its ResultAttribute member, with
        /// the formatted ValueString as text. A container lacking either interface writes nothing.
        /// With a column list, names are parsed case-sensitively and an unknown name throws
        /// ArgumentException. List order decides element order, a name given twice is written
        /// twice, and attributes without a value are skipped.
        /// </summary>
        private void WriteResultAttributesInXML(object container, string[] columnsToWrite)
        {
            IResultAttributeDefinitions attributeDefinitions = container as IResultAttributeDefinitions;
            IResultAttributes attributes = container as IResultAttributes;
            if ((attributes == null) || (attributeDefinitions == null))
            {
                return;
            }

            if (columnsToWrite == null)
            {
                for (int i = 0; i < attributeDefinitions.SupportedAttributes.Count; i++)
                {
                    ResultAttribute attribute = attributeDefinitions.SupportedAttributes[i];
                    if (attributes.HasValue(attribute))
                    {
                        m_xmlTextWriter.WriteElementString(attribute.ToString(), attributes.ValueString(attribute));
                    }
                }
            }
            else
            {
                for (int i = 0; i < columnsToWrite.Length; i++)
                {
                    ResultAttribute attribute = (ResultAttribute)Enum.Parse(typeof(ResultAttribute), columnsToWrite[i]);
                    if (attributes.HasValue(attribute))
                    {
                        m_xmlTextWriter.WriteElementString(attribute.ToString(), attributes.ValueString(attribute));
                    }
                }

            }
        }
        #endregion



        #region Properties

        public CancelIndicator CancelIndicator
        {
            set
            {
            }
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// One static switch shared by all instances under the name "ReportXMLWriter". Its
        /// configured level decides whether the TraceInfo and TraceError messages in this class are
        /// emitted.
        /// </summary>
        private static System.Diagnostics.TraceSwitch ts = new System.Diagnostics.TraceSwitch("ReportXMLWriter", "Trace for ReportXMLWriter");

        /// <summary>
        /// Null means the file is closed: CloseFile clears it, OpenFile replaces it, and
        /// CheckStatus rejects writes while it is null.
        /// </summary>
        private XmlTextWriter m_xmlTextWriter = null;
        /// <summary>
        /// Set only by Dispose, after CloseFile has run, and checked first by CheckStatus.
        /// </summary>
        private bool m_Disposed = false;
        /// <summary>
        /// True only when the file was opened with asReport false. WriteDataItems reads it to
        /// choose between the report raw-data elements and the MsExImAdapter export output.
        /// </summary>
        private bool m_forExport = false;
        #endregion
    }
}
