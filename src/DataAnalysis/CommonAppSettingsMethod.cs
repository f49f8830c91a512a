namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Usage keys of the settings parameter sets all applications share.
    /// </summary>
    public static class CommonAppSettingsMethod
    {
        public static readonly string ParamKeyLineDefinitions = "LineDefinitions";
    }
}
