/*
 * Groups result attributes into fixed sets for spectrum peaks, compounds, compound database search
 * results and hits, and formulas.
 */
using System.Collections.Generic;

using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.MsPeak;


namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
  public static class PeakResultAttributes
    {

    /// <summary>
    /// A new array is built on each read from the keys of MSPeakAttributeDefinitions.Dictionary, in
    /// that dictionary's enumeration order.
    /// </summary>
    public static ResultAttribute[] SpecPeak
    {
        get
        {
            List<ResultAttribute> lst = new List<ResultAttribute>();
            foreach (KeyValuePair<ResultAttribute, ResultAttributeInfo> val in MSPeakAttributeDefinitions.Dictionary)
            {
                // Algorithm is a key of that dictionary but is kept out of the peak list, while
                // the Compound set lists it first.
                if (val.Key != ResultAttribute.Algorithm) //Algorithm mysteriously is also included in the list, so skip it here.
                {
                    lst.Add(val.Key);
                }
            }
            return lst.ToArray();
        }
        }

    /// <summary>
    /// Public static array fields hand every caller the same array instance, so changing an element
    /// changes it for all users.
    /// </summary>
    public static ResultAttribute[] Compound = new [] { ResultAttribute.Algorithm,
      ResultAttribute.Description, ResultAttribute.Name, ResultAttribute.Identified};

    public static ResultAttribute[] CpdDbSearchResults = { ResultAttribute.DBSearch, ResultAttribute.UnknownDBSearchDate, ResultAttribute.NumSpectraHit,
      ResultAttribute.NumHits, ResultAttribute.PeakFilter};

    public static ResultAttribute[] CpdDbSearchHit = { ResultAttribute.IDCompoundHit, ResultAttribute.HitMQComponentName, ResultAttribute.CompoundHitScore };

    public static ResultAttribute[] Formula = {ResultAttribute.FormulaText,ResultAttribute.CalcMassAsMassData,ResultAttribute.DBE,ResultAttribute.ppmDifference,
      ResultAttribute.DBFormulaAttr,ResultAttribute.DbCID, ResultAttribute.DbName };
  }

}
