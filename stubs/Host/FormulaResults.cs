// Stand-in for the host application's formula calculator results (not this project's code). The
// class names are the ones the report XML is written with.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// The formula calculator results of a spectrum or compound: one formula list per calculation.
    /// </summary>
    public class FormulaCalculatorResults : DataAnalysis.FormulaCalculatorResults, IFormulaCalculatorResults
    {
        private List<IFormulaList> m_Lists = new List<IFormulaList>();

        public void Add(IFormulaList list)
        {
            m_Lists.Add(list);
        }

        public int Count
        {
            get { return m_Lists.Count; }
        }

        public IFormulaList this[int index]
        {
            get { return m_Lists[index]; }
        }

        public IFormulaList FirstListWithBest
        {
            get { return m_Lists.FirstOrDefault(list => list.BestFormula != null); }
        }

        public IEnumerator<IFormulaList> GetEnumerator()
        {
            return m_Lists.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The formulas found by one calculation; the best is the one with the highest score.
    /// </summary>
    public class FormulaList : ResultAttributeValues, IFormulaList
    {
        private List<Formula> m_Formulas = new List<Formula>();

        public void Add(Formula formula)
        {
            m_Formulas.Add(formula);
        }

        public int Count
        {
            get { return m_Formulas.Count; }
        }

        public IFormula this[int index]
        {
            get { return m_Formulas[index]; }
        }

        public IResultAttributeDefinitions ListAttributeDefinitions
        {
            get { return this; }
        }

        public IFormula BestFormula
        {
            get { return m_Formulas.OrderByDescending(formula => formula.Number(ResultAttribute.TotalScore, 0)).FirstOrDefault(); }
        }

        public override IResultAttributeDefinitions NextLevel
        {
            get { return m_Formulas.FirstOrDefault(); }
        }

        public IEnumerator<IFormula> GetEnumerator()
        {
            return m_Formulas.Cast<IFormula>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One formula with its MS ions (the predicted isotopes) and MS/MS fragment details.
    /// </summary>
    public class Formula : ResultAttributeValues, IFormula
    {
        private List<IFormulaMsDetail> m_MsDetails = new List<IFormulaMsDetail>();
        private List<IFormulaMsMsDetail> m_MsMsDetails = new List<IFormulaMsMsDetail>();

        public Formula(bool highlighted)
        {
            Highlighted = highlighted;
        }

        public void Add(IFormulaMsDetail detail)
        {
            m_MsDetails.Add(detail);
        }

        public int Count
        {
            get { return m_MsDetails.Count; }
        }

        public IFormulaMsDetail this[int index]
        {
            get { return m_MsDetails[index]; }
        }

        public IResultAttributeDefinitions ListAttributeDefinitions
        {
            get { return this; }
        }

        public List<IFormulaMsMsDetail> MsMsDetails
        {
            get { return m_MsMsDetails; }
        }

        public bool Highlighted { get; private set; }

        public override IResultAttributeDefinitions NextLevel
        {
            get { return m_MsDetails.Count > 0 || m_MsMsDetails.Count > 0 ? this : null; }
        }

        public IEnumerator<IFormulaMsDetail> GetEnumerator()
        {
            return m_MsDetails.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One MS ion of a formula.
    /// </summary>
    public class FormulaMsDetail : ResultAttributeValues, IFormulaMsDetail
    {
        public IResultAttributeDefinitions ItemAttributeDefinitions
        {
            get { return this; }
        }
    }

    /// <summary>
    /// One MS/MS fragment of a formula.
    /// </summary>
    public class FormulaMsMsDetail : ResultAttributeValues, IFormulaMsMsDetail
    {
        public IResultAttributeDefinitions ItemAttributeDefinitions
        {
            get { return this; }
        }
    }
}
