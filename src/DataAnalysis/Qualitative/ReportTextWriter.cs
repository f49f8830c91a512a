using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Agilent.MassSpectrometry.DataAnalysis.MethodQaReportPlugin;
using Agilent.MassSpectrometry.DataAnalysis.RDL;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
	#region Class ReportTextWriter

   /// <summary>
   /// Writes report content to a file as delimited text.
   /// </summary>
   internal class ReportTextWriter : IArcherReportWriter, IDisposable
   {
      #region Constructors/Destructors

      /// <summary>
      /// Constructor.
      /// </summary>
      public ReportTextWriter(string filename)
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "Constructing ReportTextWriter");
            #endregion

            // The output file is created or truncated on construction, so every Write method that
            // follows appends to one stream; a constructor failure leaves nothing open to release.
            OpenFile(filename);
         }

      /// <summary>
      /// Destructor.
      /// </summary>
      ~ReportTextWriter()
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "Destructing ReportTextWriter");
            #endregion

            // The finalizer only closes the stream and does not set m_Disposed; closing here
            // covers a writer that was never disposed.
            if (m_Stream != null)
               {
                  CloseFile();
               }
         }

      #endregion

      #region Private/Protected Methods

      /// <summary>
      /// Open the report file.
      /// </summary>
      private bool OpenFile(string filename)
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "OpenFile entered");
            #endregion

            bool result = false;

            m_Stream = new FileStream(filename, FileMode.Create, FileAccess.Write);

            if (m_Stream != null)
               result = true;
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "OpenFile exit");
            #endregion
            return result;
         }

      /// <summary>
      /// Close the report file.
      /// </summary>
      private void CloseFile()
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "CloseFile entered");
            #endregion

            if (m_Stream != null)
               {
                  m_Stream.Close();
                  m_Stream = null;
               }
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "CloseFile exit");
            #endregion
         }

      /// <summary>
      /// Check if the file stream is OK, if ot throw apporirate exceptions
      /// </summary>
      private void CheckStatus()
         {
            // A disposed writer reports ObjectDisposedException, while a writer whose stream was
            // closed by CloseFile reports FieldAccessException
            // instead.
            if (m_Disposed)
               {
                  Trace.WriteLineIf(ts.TraceError, "The ReportTextWriter object has been disposed.");
                  throw new ObjectDisposedException("The ReportTextWriter object has been disposed.");
               }

            if (m_Stream == null)
               {
                  Trace.WriteLineIf(ts.TraceError, "The ReportTextWriter file is closed.");
                  throw new FieldAccessException("The ReportTextWriter file is closed.");
               }
         }


      #endregion

      #region IDisposable Members

      /// <summary>
      /// Function to clean up resources.
      /// </summary>
      public void Dispose()
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "Dispose entered");
            #endregion

            // The lock and the m_Disposed check make a second Dispose a no-op, so the file is
            // closed once and the finalizer is suppressed only on the first call.
            lock(this)
               {
                  if (m_Disposed == false)
                     {
                        CloseFile();
                        m_Disposed = true;
                        GC.SuppressFinalize(this);
                     }
               }
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "Dispose exit");
            #endregion
         }

      #endregion

      #region IArcherReportWriter Members

      /// <summary>
      /// Write the entire data file.  This is a WPF only function. WinForms reports will throw a not implemented exception.
      /// </summary>
      /// <remarks>
      /// This is a WPF only function. WinForms reports will throw a not implemented exception.
      /// </remarks>
      /// <param name="appState">
      /// The application object providing the means by which a report can self-author reportable entities 
      /// such as additional RDLSources and html content (e.g. other report sections).
      /// </param>
      /// <param name="paramSet"> Reporting Parameters </param>
      /// <param name="selectedAnalyses"> Selected Analyses to write </param>
      public void WriteEntireDataFile(IAppState appState, IPSetReportCommand paramSet, IAnalysis[] selectedAnalyses)
      {
         throw new NotImplementedException("WriteEntireDataFile is not implemented for the ReportTextWriter class.");
      }


      /// <summary>
      /// Writes the sample information.
      /// </summary>
      /// <remarks>
      /// This function checks to see if sample information is selected and also checks if the
      /// select nodes are valid and in those cases the node is written.
      /// </remarks>
      /// <param name="paramSet">The report parameters</param>
      /// <param name="selectednodes">the selected nodes</param>
      /// <param name="startingItemNumber">itemnumbering start point</param>
      /// <param name="generalInfoOnly">Write only GeneralInfo section for API or csv reports</param>
      /// <returns>The final item number</returns>
      public int WriteSampleInfo(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber, bool generalInfoOnly)
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteSampleInfo entered");
            #endregion

            CheckStatus();

            int itemNumber = startingItemNumber;

            // Sample rows are written only when the report content is Sample, and the item number
            // grows by one per selected analysis; items whose data object is not an analysis are
            // skipped without counting.
            if (paramSet.SelectedContents == ReportContents.Sample)
               {
                  foreach (IDataItem item in selectednodes)
                     {
                        IAnalysis analysis = item.DataObj as IAnalysis;
      
                           if (analysis != null)
                              {
                                 itemNumber += 1;

                                 // Each call wraps m_Stream in a new StreamWriter that is flushed
                                 // but never closed, because closing it would close the shared
                                 // file stream that the later sections still need.
                                 StreamWriter writer = new StreamWriter(m_Stream);
                                 writer.WriteLine("Sample Information");
                              try
                              {
                                 IDataAccess da = analysis.DataAccess;
                                 DataSet sampleDataSet = ((ISample)da).GetSampleData(SampleCategory.All);
                                 DataTable dataTable = sampleDataSet.Tables[0];
                                 writer.Write("Analysis name");
                                 writer.Write(paramSet.Delimiter);
                                 writer.Write(analysis.Name.ToString());
                                 writer.WriteLine("");

                                 foreach (DataRow row in dataTable.Rows)
                                    {
                                       String dn = row["DisplayName"].ToString();
                                       // The micro sign in display names is replaced with a plain
                                       // u, so a name such as µL is written as uL.
                                       dn = dn.Replace("µ", "u");
                                       writer.Write(dn);
                                       writer.Write(paramSet.Delimiter);
                                       writer.Write(row["DisplayValue"].ToString());
                                       writer.WriteLine("");
                                    }
                                 
                              }
                              catch (Exception ex)
                              {
                                 Trace.WriteLineIf(ts.TraceInfo, "Exception caught writing sample information.");
                                 Trace.WriteLineIf(ts.TraceError, ex.Message);
                                 writer.Write("Analysis name");
                                 writer.Write(paramSet.Delimiter);
                                 writer.Write(analysis.Name.ToString());
                                 writer.WriteLine("");
                                 writer.WriteLine("Sample infomation in unavailable");
                              }
                              
                              writer.WriteLine("");                              
                              // Flushing is required before the writer goes out of scope; without
                              // it the buffered text of this analysis would be lost, since the
                              // writer is never closed.
                              writer.Flush();
                           }
                     }
               }

            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteSampleInfo exit");
            #endregion

            return itemNumber;
         }

      /// <summary>
      /// Write the DA Method information.
      /// </summary>
      public int WriteDAMethod(IPSetReportCommand reportCommandParams, 
                               QualDAMethod daMethod, 
                               IDataItem[] methodDataItems, 
                               bool isMethodDirty, 
                               int startingItemNumber)
         {
            #region Assertions and Traces
            System.Diagnostics.Trace.WriteLineIf(ts.TraceInfo, "WriteDAMethod entered");
            #endregion

            CheckStatus();

            // The item number is raised once before the method check and once more when a method
            // is present, so a null method still returns startingItemNumber plus one and a present
            // one returns plus two.
            int itemNumber = startingItemNumber + 1;
            StreamWriter writer = new StreamWriter(m_Stream);

            if (daMethod != null)
               {              
                  itemNumber++;
                  writer.WriteLine("Data Analysis Method");
                  IParameterSetEnumerator paramSetEnum = daMethod.GetLoadedParameterSets();
                  paramSetEnum.Reset();
                  while (paramSetEnum.MoveNext())
                     {
                        IParameterSet paramSet = paramSetEnum.ParameterSet;


                        if (paramSet.IsReportable == false)
                           continue;

           
                        string currentParamSetName = null;
                        IParameter parameterSetData = paramSet;
                        if (parameterSetData != null)
                           {
                              // A parameter set with an empty display name falls back to its usage
                              // key as the heading.
                              if (parameterSetData.DisplayName != "")
                                 {
                                    currentParamSetName = parameterSetData.DisplayName;
                                 }
                              else
                                 {
                                    currentParamSetName = parameterSetData.UsageKey;
                                 }
                           }
                        else
                           {
                              currentParamSetName = paramSet.ToString();
                           }
                        
                        writer.Write("ParameterSet");
                        writer.Write(reportCommandParams.Delimiter);
                        writer.WriteLine(currentParamSetName);
                        WriteParameters(writer, reportCommandParams, paramSet, "");
                        writer.WriteLine();
                     }
               }
            writer.Flush();
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteDAMethod exit");
            #endregion
            return itemNumber;
         }

      /// <summary>
      /// Writes the reportable parameters of a parameter set, descending into nested parameter sets.
      /// </summary>
      /// <param name="writer">The stream to write to.</param>
      /// <param name="reportCommandParams">The report parameters.</param>
      /// <param name="iParameterSet">The parameter set to write.</param>
      /// <param name="namePrefix">Prefix put in front of each parameter name.</param>
      private void WriteParameters(StreamWriter writer, IPSetReportCommand reportCommandParams, IParameterSet iParameterSet, string namePrefix)
      {
         #region Assertions and Traces
         Trace.WriteLineIf(ts.TraceInfo, "WriteParameters entered");
         #endregion

         CheckStatus();
            
         string thisItemDescription = null;
         // Nested parameter sets recurse with their name plus a hyphen added to the prefix, so a
         // parameter Width inside set Peak inside set Filter is written as Filter-Peak-Width.
         foreach (IParameter param in iParameterSet) // in reality this is a paramater collection
         {
            if (param.IsReportable == false)
               continue;
               
            IParameterSet tempParameterSet = param as IParameterSet;
            if (tempParameterSet != null)
               {
                  if (param.DisplayName != "")
                     {
                        thisItemDescription = namePrefix + param.DisplayName + "-";
                     }
                  else
                     {
                        thisItemDescription = namePrefix + param.UsageKey + "-";
                     }
                  
                  WriteParameters(writer, reportCommandParams, tempParameterSet, thisItemDescription);
               }
            else
               {
                  
                  if (param.DisplayName != "")
                  {
                     thisItemDescription = namePrefix + param.DisplayName;
                  }
                  else
                  {
                     thisItemDescription = namePrefix + param.UsageKey.ToString();
                  }
               
                  string paramValue = null;
                  // Types are compared exactly, so a subclass of one of these parameter types
                  // falls through to the generic ValueString branch.
                  if (param.GetType() == typeof(StringCollectionParameter))
                     {
                        IStringCollectionParameter scp = param as IStringCollectionParameter;
                        // String and range collections write one line per element under the same
                        // name; paramValue is left null so the shared write at the end adds
                        // nothing more.
                        foreach (string pval in scp.Value)
                           {
                              writer.Write(thisItemDescription);
                              writer.Write(reportCommandParams.Delimiter);
                              writer.WriteLine(pval);
                              paramValue = null;
                           }
                     }
                  else if (param.GetType() == typeof(LineDefinitionParameter))
                     {
                        paramValue = param.ValueString;
                     }
                  else if (param.GetType() == typeof(RangeParameter))
                     {
                        int significantDigits;
                        IRangeParameter rangeParam = param as IRangeParameter;
                        // An empty or missing range writes no line at all because paramValue stays
                        // null.
                        if (rangeParam.Value != null && !rangeParam.Value.IsEmpty())
                        {
                            significantDigits = 2;
                            paramValue = rangeParam.Value.ValueString(true, out significantDigits);
                        }
                     }
                  else if (param.GetType() == typeof(RangeCollectionParameter))
                     {
                        IRangeCollectionParameter rangeCollectionParam = param as IRangeCollectionParameter;
                        IRange range;
                        int significantDigits;
                        foreach (object obj in rangeCollectionParam.Value)
                        {
                           range = obj as IRange;
                           if ((range != null) && (!range.IsEmpty()))
                           {
                              paramValue = range.ValueString(true, out significantDigits);
                              writer.Write(thisItemDescription);
                              writer.Write(reportCommandParams.Delimiter);
                              writer.WriteLine(paramValue);
                              paramValue = null;
                           }
                        }
                     }
                  else if (param.GetType() == typeof(DeviceDelayInfoParameter))
                     {
                        IDeviceDelayInfoParameter ddp = param as IDeviceDelayInfoParameter;
                        if (ddp != null)
                        {
                           writer.Write(thisItemDescription + " use delay");
                           writer.Write(reportCommandParams.Delimiter);
                           writer.WriteLine(ddp.Used.ToString());
                           
                           writer.Write(thisItemDescription + " retention time");
                           writer.Write(reportCommandParams.Delimiter);
                           writer.WriteLine(ddp.RTValueString());

                           writer.Write(thisItemDescription + " delay time");
                           writer.Write(reportCommandParams.Delimiter);
                           writer.WriteLine(ddp.DelayValueString());
                        }
                        // Delay info is written as three separate lines with suffixed names, so
                        // the shared write below is suppressed.
                        paramValue = null;
                    }
                  else if (param.GetType() == typeof(SpeciesDefinitionListParameter))
                     {
                        
                        SpeciesDefinitionListParameter sdlp = param as SpeciesDefinitionListParameter;
                        if (sdlp.DisplayName.ToString() != "")
                           {
                              writer.WriteLine(sdlp.DisplayName.ToString());
                           }
                        
                        foreach (ISpeciesDefinition iSpeciesDefinition in sdlp.Value)
                           {
                              writer.Write("Adduct");
                              writer.Write(reportCommandParams.Delimiter);
                              paramValue = iSpeciesDefinition.ModifierFormula.ToString();
                              // Inactive adducts are still listed, with the modifier formula
                              // followed by (inactive).
                              if (iSpeciesDefinition.Active == false)
                                 {
                                    paramValue += "(inactive)";
                                 }
                              writer.WriteLine(paramValue);
                           }
                        paramValue = null;
                     }
                  else
                     {
                        paramValue = param.ValueString;
                     }

                  // Only branches that leave a single value here produce the common name,
                  // delimiter, value line.
                  if (paramValue != null)
                  {
                     writer.Write(thisItemDescription);
                     writer.Write(reportCommandParams.Delimiter);
                     writer.WriteLine(paramValue);
                  }
               }
         }

         #region Assertions and Traces
         Trace.WriteLineIf(ts.TraceInfo, "WriteParameters exit");
         #endregion
      }

      /// <summary>
      /// Write get MS Device Method report.
      /// </summary>
      /// <param name="paramSet">Report parameters</param>
      /// <param name="startingItemNumber">itemnumbering start point</param>
      public int WriteAcqMethod(IPSetReportCommand paramSet, int startingItemNumber)
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteAcqMethod entered");
            #endregion

            CheckStatus();

            StreamWriter writer = new StreamWriter(m_Stream);

            int itemNumber = startingItemNumber + 1;
            writer.WriteLine("Acquisiton Method");
            writer.WriteLine("Information not available");
            writer.WriteLine();
            writer.Flush();

            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteAcqMethod exit");
            #endregion

            return itemNumber;
         }

      /// <summary>
      /// Write MS Actuals report.
      /// </summary>
      /// <param name="paramSet">Report parameters</param>
      /// <param name="selectednodes">Clicked on node to print.</param>
      /// <param name="startingItemNumber">itemnumbering start point</param>
      public int WriteMSActuals(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber)
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteMSActuals entered");
            #endregion

            CheckStatus();

            int itemNumber = startingItemNumber;

            StreamWriter writer = new StreamWriter(m_Stream);
            if (paramSet.SelectedContents == ReportContents.MSActuals)
               {
                  foreach (IDataItem item in selectednodes)
                     {
                        IMassSpectrum massSpectrum = item.InnerDataObject as IMassSpectrum;
                        if (massSpectrum != null)
                           {
                              if (massSpectrum.MSActualsInfo != null)
                                 {
                                    itemNumber++;

                                    writer.WriteLine("MS Actuals");

                                    writer.Write("Acquisition Time");
                                    writer.Write(paramSet.Delimiter);
                                    writer.WriteLine(massSpectrum.MSActualsInfo.AcquisitionTime.ToString(NumberFormatInfo.CurrentInfo));

                                    DataSet resultsData = massSpectrum.MSActualsInfo.MSActuals;
                                    DataTable resultsDataTable = resultsData.Tables[0];
                                    // Columns are read by position: column 0 is written as the
                                    // name, 2 as the value, 3 as the units and 4 as the category,
                                    // and column 1 is never written.
                                    foreach (DataRow row in resultsDataTable.Rows)
                                       {
                                          
                                          writer.Write("Name");
                                          writer.Write(paramSet.Delimiter);
                                          writer.WriteLine(row.ItemArray[0].ToString());

                                          writer.Write("Value");
                                          writer.Write(paramSet.Delimiter);
                                          writer.WriteLine(row.ItemArray[2].ToString());

                                          writer.Write("Units");
                                          writer.Write(paramSet.Delimiter);
                                          writer.WriteLine(row.ItemArray[3].ToString());

                                          writer.Write("Category");
                                          writer.Write(paramSet.Delimiter);
                                          writer.WriteLine(row.ItemArray[4].ToString());

                                       }
                                    writer.WriteLine();
                                 }
                           }
                     }
               }
            writer.Flush();
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteMSActuals exit");
            #endregion
            return itemNumber;
         }

      /// <summary>
      /// Write the compound table. Currently does not respect the Show Only Highlighted Compounds option.
      /// </summary>
      /// <param name="paramSet">Report Parameters.</param>
      /// <param name="selectednodes">Analyses to write the compound table for.</param>
      /// <param name="startingItemNumber">itemnumbering start point</param>
      public int WriteCompoundTable(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber)
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteCompoundTable entered");
            #endregion

            CheckStatus();

            bool first = true;
            int itemNumber = startingItemNumber;

            StreamWriter writer = new StreamWriter(m_Stream);

            List<ResultAttribute> supportedAttributes = null;
            IResultAttributeDefinitions resultAttributeDefinitions = null;
            foreach (IDataItem item in selectednodes)
               {
                  ICompound compound = item.DataObj as ICompound;
                  if (compound != null)
                     {
                        IResultAttributes atributes = compound;
                        if (atributes != null)
                           {
                              // The header row comes from the first compound that exposes
                              // attribute definitions, and every later compound is written with
                              // that same column list, even if it supports other attributes.
                              if (first)
                                 {
                                    resultAttributeDefinitions = compound;
                                    if (resultAttributeDefinitions != null)
                                       {
                                          supportedAttributes = resultAttributeDefinitions.SupportedAttributes;
                                          first = false;
                                          itemNumber++;
                                          foreach (ResultAttribute resultAttribute in supportedAttributes)
                                             {
                                                writer.Write(resultAttribute + paramSet.Delimiter);
                                             }
                                          writer.WriteLine("");
                                       }
                                 }

                              if (first == false)
                                 {
                                    foreach (ResultAttribute resultAttribute in supportedAttributes)
                                       {
                                          // A missing value still writes its delimiter, so every
                                          // row keeps the same column count as the header.
                                          if (atributes.HasValue(resultAttribute))
                                             {
                                                writer.Write(atributes.ValueString(resultAttribute));
                                             }
                                          writer.Write(paramSet.Delimiter);
                                       }
                                    writer.WriteLine("");
                                 }
                           }
                     }
               }
            
            // The two trailing blank lines and the flush happen only when at least one compound
            // row was written.
            if (first == false)
               {
                  writer.WriteLine("");
                  writer.WriteLine("");
                  writer.Flush();
               }
            
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteCompoundTable exit");
            #endregion

            return itemNumber;
         }


      /// <summary>
      /// Writes csv, txt, or seq files
      /// </summary>
      /// <param name="appState">The loaded data app state to which this report writer is attached.</param>
      /// <param name="reportCommandParams">Ther report parameters.</param>
      /// <param name="selectednodes">Array of items to write.</param>
      /// <param name="startingItemNumber">itemnumbering start point</param>
      /// <param name="reportPath">The path of the file to report</param>
      /// <param name="reportStyleType">Report style type.</param>
      /// <param name="xMin">Value indicating the starting value for a compound chromatogram area for reporting within a sub report.</param>
      /// <param name="xMax">Value indicating the ending value for a compound chromatogram area for reporting within a sub report.</param>
      public int WriteDataItems(IAppState appState, IPSetReportCommand reportCommandParams, IDataItem[] selectednodes, int startingItemNumber, 
                                string reportPath, ReportStyleType reportStyleType, double xMin, double xMax)
         {

            CheckStatus();

            int itemNumber = startingItemNumber;

            // The shared stream is closed before the loop because each data item writes straight
            // to reportPath itself; with m_Stream still open on that file the item writes would
            // contend with it. It is opened again after the loop for the sections that follow.
            CloseFile();

            foreach (IDataItem item in selectednodes)
               {
                  if ((item.ItemType == ItemType.Compound || item.ItemType == ItemType.Spectrum) && item.InnerDataObject is IFXData)
                     {
                        IFXData ifx = item.InnerDataObject as IFXData;
                        // Every item is appended after what the file already holds (the file was
                        // created by the constructor, and may hold a compound table).
                        ifx.WriteFile(reportPath, reportCommandParams.Delimiter, true);

                        itemNumber++;
                     }
               }
            m_Stream = new FileStream(reportPath, FileMode.Append, FileAccess.Write);
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteDataItems exit");
            #endregion

            return itemNumber;
         }

      /// <summary>
      /// Overlaid graphics are not written by this writer; the starting item number is returned unchanged.
      /// </summary>
      /// <param name="appState"></param>
      /// <param name="paramSet">The report command parameter set.</param>
      /// <param name="selectednodes">The selected nodes to be processed.</param>
      /// <param name="startingItemNumber">The starting item number to begind reporting at.</param>
      /// <param name="reportPath">The path for the report.</param>
      /// <param name="reportStyleType">The rendering style of the report.</param>
      public int WriteOverlaidGraphics(IAppState appState, IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber,
                                 string reportPath, ReportStyleType reportStyleType)
         {
            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteOverlaidGraphics entered");
            #endregion

            CheckStatus();

            int itemNumber = startingItemNumber;


            #region Assertions and Traces
            Trace.WriteLineIf(ts.TraceInfo, "WriteOverlaidGraphics exit");
            #endregion
            return itemNumber;
         }


      /// <summary>
      /// Summary information is not written by this writer; the starting item number is returned unchanged.
      /// </summary>
      public int WriteSummaryInfomation(int totalDataItems, int startingItemNumber)
         {
            int itemNumber = startingItemNumber;
            return itemNumber;
         }

      /// <summary>
      /// Write the Formula Calculator Results
      /// </summary>
      /// <param name="analysisId">
      /// Id of the analyis that is to be written in the report, or 0 if no analysis has been provided,
      /// in which case all analyses are written.
      /// </param>
      public int WriteFormulaTable(IPSetReportCommand paramSet, IFormulaCalculatorResults formulaResults, int analysisId, int startingItemNumber)
      {
         throw new System.NotImplementedException();
      }

      /// <summary>
      /// Write the Mass Calculator Results
      /// </summary>
      public int WriteMassTable(IPSetReportCommand paramSet, PsetStackAndResults<PSetMassCalculator, MassCalculatorResults> massResults, int analysisId, int startingItemNumber)
      {
         throw new System.NotImplementedException();
      }

      /// <summary>
      /// Writes the Formula MSMS Details Table.
      /// </summary>
      /// <param name="paramSet">The report command parameter set.</param>
      /// <param name="selectednodes">The selected nodes from the DA tree to report.</param>
      /// <param name="startingItemNumber">The starting item number in the report.</param>
      /// <returns>The last item number in the report + 1</returns>
      public int WriteFormulaMSMSDetailsTable(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber)
      {
         CheckStatus();
         // leaveOpen: closing this writer leaves m_Stream open for the sections that follow.
         StreamWriter writer = new StreamWriter(m_Stream, new System.Text.UTF8Encoding(false, true), 1024, true);

         int itemNumber = startingItemNumber;

         try
            {
               writer.WriteLine(paramSet.TableTitle);
               foreach (IDataItem item in selectednodes)
               {
                  IFXData fxData = item.DataObj as IFXData;
                  ICompound compound = item.DataObj as ICompound;
                  IResultList resultListContainer = null;
                  if (fxData != null)
                  {
                     resultListContainer = fxData.ResultList;
                  }
                  else if (compound != null)
                  {
                     resultListContainer = compound.ResultList;
                  }
                  if (resultListContainer != null)
                  {
                  IFormulaCalculatorResults formulaResultList = resultListContainer.ResultOfType(typeof(IFormulaCalculatorResults)) as IFormulaCalculatorResults;
               if (formulaResultList != null)
                  {
                     for (int j = 0; j < formulaResultList.Count; j++)
                        {
                           IFormulaList currentFormulaList = formulaResultList[j];
                           for (int k = 0; k < currentFormulaList.Count; k++)
                              {
                                 IFormula currentFormula = currentFormulaList[k];
                                 // Only highlighted formulas with at least one MS/MS detail are
                                 // written, and the first detail supplies the column headings for
                                 // that formula.
                                 if (currentFormula.Highlighted
                                     && currentFormula.MsMsDetails.Count > 0)
                                 {
                                    string[] attributesToWrite = null;
                                    IResultAttributeDefinitions detailContainer = 
                                       currentFormula.MsMsDetails[0] as IResultAttributeDefinitions;

                                    if (paramSet.OnlyVisibleColumns)
                                    {
                                       for (int t = 0; t < paramSet.ColumnNames.Count; t++)
                                       {
                                          // Visible column names must parse as ResultAttribute
                                          // names; a name that does not parse makes Enum.Parse
                                          // throw.
                                          ResultAttribute attribute = 
                                             (ResultAttribute)Enum.Parse(typeof(ResultAttribute), paramSet.ColumnNames[t]);
                                          writer.Write(detailContainer.AbbreviatedName(attribute) +
                                                       paramSet.Delimiter);
                                       }
                                       writer.WriteLine();

                                       attributesToWrite = paramSet.ColumnNames.ToArray();
                                    }
                                    else
                                    {
                                       attributesToWrite =
                                          new string[detailContainer.SupportedAttributes.Count];
                                       for (int t = 0; t < detailContainer.SupportedAttributes.Count; t++)
                                       {
                                          
                                          writer.Write(
                                             detailContainer.AbbreviatedName(detailContainer.SupportedAttributes[t]) +
                                             paramSet.Delimiter);
                                          attributesToWrite[t] = detailContainer.SupportedAttributes[t].ToString();
                                       }
                                       writer.WriteLine();
                                    }
                                    //Write out all of the results.
                                    itemNumber++;
                                    // The item number grows by one per written formula, not per
                                    // detail row.
                                    for (int y = 0; y < currentFormula.MsMsDetails.Count; y++)
                                    {
                                       WriteResultAttributes(attributesToWrite, currentFormula.MsMsDetails[y], 
                                                                 paramSet.Delimiter, writer);
                                    }
                                 }
                              }
                        }
                  }
               }
               }
               return itemNumber;
            }
         finally
            {
            // This method closes and disposes its StreamWriter; m_Stream stays open.
            if (writer != null)
               {
                  writer.Flush();
               writer.Close();
               writer.Dispose();
               }
         }
      }

      /// <summary>
      /// Writes specified result attributes to the given StreamWriter
      /// </summary>
      /// <param name="columnsToWrite">The columns to write.</param>
      /// <param name="container">Container of result attributes.</param>
      /// <param name="delimiter">A character to write between the attributes.</param>
      /// <param name="writer">The stream to write to.</param>
      private void WriteResultAttributes(string[] columnsToWrite, object container, string delimiter, StreamWriter writer)
      {
         IResultAttributeDefinitions definitions = container as IResultAttributeDefinitions;
         IResultAttributes attributes = container as IResultAttributes;
         // A container missing either interface writes no line at all, not even an empty one.
         if (attributes == null || definitions == null)
         {
            return;
         }

         for (int j = 0; j < columnsToWrite.Length; j++)
         {
            string currentAttributeHeading = columnsToWrite[j];
            // Each requested column is matched by name against the supported attributes; a column
            // the container does not support writes nothing, so that row has fewer fields than the
            // heading.
            for (int i = 0; i < definitions.SupportedAttributes.Count; i++)
            {
               ResultAttribute attribute = definitions.SupportedAttributes[i];
               if (attribute.ToString() == currentAttributeHeading)
               {
                  if (attributes.HasValue(attribute))
                  {
                     writer.Write(attributes.ValueString(attribute) + delimiter);
                     break;
                  }

                  // A supported attribute without a value still writes a delimiter to keep its
                  // column position.
                  writer.Write(delimiter);
                  break;
               }
            }
         }
         writer.WriteLine();

      }

      /// <summary>
      /// Sets the cancel indicator object for the report command.
      /// </summary>
      public CancelIndicator CancelIndicator
         {
            set { }
         }



      #endregion

      #region Data

      /// <summary>
      /// Disposed indicator
      /// </summary>
      private bool m_Disposed;

      /// <summary>
      /// Output Stream.
      /// </summary>
      private FileStream m_Stream;

      /// <summary>
      /// Main trace switch
      /// </summary>
      private static System.Diagnostics.TraceSwitch ts =
         new System.Diagnostics.TraceSwitch("ReportXMLWriter", "Trace for ReportTextWriter");
      #endregion
   }
   #endregion
}
