/*
 * Builds trace texts that name the method which read one of these properties, found by walking the
 * call stack.
 */
using System.Diagnostics;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Trace texts naming the calling method, e.g. "Start MSChromControl.SetMzOfInterest".
    /// </summary>
    public static class Tm
    {
        public static string Start
        {
            get { return "Start " + Caller(); }
        }

        public static string Finish
        {
            get { return "Finish " + Caller(); }
        }

        public static string Caught
        {
            get { return "Caught in " + Caller(); }
        }

        private static string Caller()
        {
            // Frame 0 is Caller, frame 1 the property getter and frame 2 the code that read it, so
            // Caller must only be called directly from these getters.
            System.Reflection.MethodBase method = new StackFrame(2).GetMethod();
            // With no method found the text ends after its prefix, for example "Start ".
            return method == null ? string.Empty : method.DeclaringType.Name + "." + method.Name;
        }
    }
}
