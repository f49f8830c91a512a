// Namespaces the report files import that hold no type the project uses.
namespace Agilent.MassSpectrometry.DataAnalysis.Utility
{
}

namespace Agilent.MassSpectrometry.DataAnalysis.CompoundIdAlg
{
}

namespace Agilent.MassSpectrometry.DataAnalysis.MethodQaReportPlugin
{
}

namespace Agilent.MassSpectrometry.DataAnalysis.RDL
{
}
