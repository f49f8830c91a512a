// Stand-in for the acquisition-method report plug-in's report manager (not this project's code).
namespace Agilent.MassSpectrometry.Reporting
{
    /// <summary>
    /// Manages the report definition templates.
    /// </summary>
    public class RdlReportManager
    {
    }
}
