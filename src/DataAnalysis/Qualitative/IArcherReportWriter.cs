/*
 * Declares the internal contract for writing report sections: whole data files, methods, sample
 * details, compound, formula and mass tables, and graphics. Every write method except
 * WriteEntireDataFile takes a starting item number and returns an int. Implementations must be
 * disposed, since the interface extends IDisposable.
 */
using System;

using Agilent.MassSpectrometry.DataAnalysis;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
	internal interface IArcherReportWriter : IDisposable
    {
        /// <summary>
        /// The only write method that returns nothing; it works from the app state and the chosen
        /// analyses instead of an item number.
        /// </summary>
        void WriteEntireDataFile(IAppState appState, IPSetReportCommand paramSet, IAnalysis[] selectedAnalyses);

        int WriteDAMethod(IPSetReportCommand paramSet, QualDAMethod daMethod, IDataItem[] methodDataItems, bool isMethodDirty, int startingItemNumber);

        int WriteAcqMethod(IPSetReportCommand paramSet, int startingItemNumber);

        int WriteSummaryInfomation(int totalDataItems, int startingItemNumber);

        int WriteSampleInfo(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber, bool generalInfoOnly);

        int WriteMSActuals(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber);

        int WriteCompoundTable(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber);

        int WriteDataItems(IAppState appState, IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber, string reportPath, ReportStyleType reportStyleType, double xMin, double xMax);

        int WriteOverlaidGraphics(IAppState appState, IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber, string reportPath, ReportStyleType reportStyleType);

        int WriteFormulaMSMSDetailsTable(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber);

        int WriteFormulaTable(IPSetReportCommand paramSet, IFormulaCalculatorResults formulaResults, int analysisId, int startingItemNumber);

        /// <summary>
        /// Mass results come as a mass calculator parameter stack paired with its results, tied to
        /// an analysis id as in WriteFormulaTable.
        /// </summary>
        int WriteMassTable(IPSetReportCommand paramSet, PsetStackAndResults<PSetMassCalculator, MassCalculatorResults> massResults, int analysisId, int startingItemNumber);

        /// <summary>
        /// Only a setter is declared, so callers can assign the indicator but cannot read it back
        /// through this interface.
        /// </summary>
        CancelIndicator CancelIndicator
        {
            set;
        }
    }
}
