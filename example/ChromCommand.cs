using System;
using System.Globalization;
using System.Windows.Forms;
using Agilent.MassSpectrometry.DataAnalysis;

namespace Agilent.MassSpectrometry.Example
{
    /// <summary>
    /// chrom [chromatogram type] [seconds]: edits a chromatogram-extraction parameter set in
    /// MSChromControl, then prints the edited values. The optional type (EIC, NLC, MRMChrom,
    /// ...) is set in the original set; with seconds the window closes itself.
    /// </summary>
    internal static class ChromCommand
    {
        internal static int Run(string[] args)
        {
            PSetExtractChrom original = new PSetExtractChrom();
            if (args.Length > 0)
                original.ChromatogramType = (ChromType)Enum.Parse(typeof(ChromType), args[0], true);
            PSetExtractChrom current = original.Clone();

            MSChromControl control = new MSChromControl();
            IParamControl paramControl = control;
            PSetReferences[] psets = new PSetReferences[1];
            psets[0].OriginalPSet = original;
            psets[0].CurrentPSet = current;
            paramControl.ParameterSets = psets;

            Form form = new ChromForm();
            form.Text = "Extract chromatograms";
            form.ClientSize = control.Size;
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            if (args.Length > 1)
            {
                Timer timer = new Timer();
                timer.Interval = int.Parse(args[1], CultureInfo.InvariantCulture) * 1000;
                timer.Tick += delegate { form.Close(); };
                timer.Start();
            }
            Application.Run(form);

            foreach (IParameter parameter in current)
                Console.WriteLine("{0}: {1}", parameter.DisplayName, parameter.ValueString);
            Console.WriteLine("IsCurrentSetValid: {0}", paramControl.IsCurrentSetValid());
            Console.WriteLine("AreParameterSetsEqual: {0}", paramControl.AreParameterSetsEqual());
            return 0;
        }

        /// <summary>
        /// Validates only the fields shown when it closes: Mono's Form validates hidden ones too.
        /// </summary>
        private class ChromForm : Form
        {
            public override bool ValidateChildren()
            {
                return ValidateChildren(ValidationConstraints.Selectable | ValidationConstraints.Enabled | ValidationConstraints.Visible);
            }
        }
    }
}
