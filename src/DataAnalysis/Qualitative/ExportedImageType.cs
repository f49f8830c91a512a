/*
 * Lists the two formats an exported image can be saved in: BMP and EMF.
 */
namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
	public enum ExportedImageType
	{
		BMP,
		EMF
	}
}
