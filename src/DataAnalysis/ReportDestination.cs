/*
 * Lists report destinations; Pdf and Html are aliases sharing the values of PDF and HTML, so they
 * compare equal to them.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Where a report goes.
    /// </summary>
    public enum ReportDestination
    {
        File,
        ResultsMzDataFile,
        HTMLExcel,
        Printer,
        Screen,
        Preview,
        PDF,
        Pdf = PDF,
        HTML,
        Html = HTML,
        XLS,
        HTM,
        XPS,
        XML,
        Excel,
        Export,
        Rtf,
        Archer,
        ArcherPdaToPdf
    }
}
