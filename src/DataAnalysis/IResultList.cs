using System;
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The results attached to a data object.
    /// </summary>
    public interface IResultList : IEnumerable<IResult>
    {
        IResult ResultOfType(Type type);
    }
}
