// Stand-in for the acquisition-method report plug-in's output kinds (not this project's code).
namespace Agilent.MassSpectrometry.Reporting
{
    /// <summary>
    /// Where a method report goes.
    /// </summary>
    public enum ReportOutput
    {
        Window,
        Printer,
        Excel,
        Pdf
    }
}
