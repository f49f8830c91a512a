/*
 * Tests the chromatogram extraction parameter control hosted in a Form, checking how text entered
 * in its fields reaches the current PSetExtractChrom. Open builds an original set and a clone to
 * serve as the current set, hands both to the control as its single PSetReferences entry, and then
 * shows the form. Enter sets a field's text and forces validation. The cases cover accepted and
 * rejected mass ranges, MRM transitions, negative charge states, cycle sum applicability and
 * restoring defaults.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Host;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    /// <summary>
    /// Drives MSChromControl in a Form: a field's text is set, then ForceValidation raises its
    /// Validating as leaving the field would.
    /// </summary>
    public class MSChromControlTests : IDisposable
    {
        /// <summary>
        /// Exposes the inherited m_WarningProvider so a test can read the warning set on a field.
        /// </summary>
        private class ChromControl : MSChromControl
        {
            public ErrorProvider Warnings
            {
                get { return m_WarningProvider; }
            }
        }

        private readonly Form m_Form = new Form();
        private readonly ChromControl m_Control = new ChromControl();
        private PSetExtractChrom m_Current;

        public MSChromControlTests()
        {
            // The invariant UI culture makes every test run with the same resource culture,
            // whatever the machine's own setting.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            m_Form.Dispose();
        }

        private IParamControl Open(ChromType type, IBDAFileInformation fileInformation = null)
        {
            PSetExtractChrom original = new PSetExtractChrom();
            original.ChromatogramType = type;
            original.FileInformation = fileInformation;
            // The current set is a clone, so edits made through the control change m_Current while
            // original stays as given. AreParameterSetsEqual compares the two.
            m_Current = original.Clone();
            PSetReferences[] psets = new PSetReferences[1];
            psets[0].OriginalPSet = original;
            psets[0].CurrentPSet = m_Current;
            IParamControl paramControl = m_Control;
            paramControl.ParameterSets = psets;
            // The control is added to the form and the form is shown before any Enter call, so the
            // named child fields exist and can be validated. Calling Open a second time reuses the
            // same control and form.
            m_Form.Controls.Add(m_Control);
            m_Form.Show();
            return paramControl;
        }

        private Control Enter(string field, string text)
        {
            // Fields are looked up by control name, so every name used in a test must match one of
            // the control's children.
            Control control = m_Control.Controls[field];
            control.Text = text;
            ((IParamControl)m_Control).ForceValidation();
            return control;
        }

        private static RangeCollection Ranges(string text)
        {
            // Expected ranges are parsed with the same utility and fixed arguments, so equality
            // checks the control's parse result rather than a hand-built collection.
            return UIControlUtilities.CreateRangeCollection(text, 1.0, 0, 0, SingleMzExpansionMode.Width);
        }

        [Fact]
        public void AnAcceptedMassRangeEndsInTheCurrentSet()
        {
            IParamControl paramControl = Open(ChromType.EIC);
            Enter("m_TextMassRange", "100-200, 300");

            Assert.Equal(Ranges("100-200, 300"), m_Current.IncludeMassRanges);
            Assert.True(paramControl.IsCurrentSetValid());
            // Once a range is entered the current set differs from the original, so the two sets
            // are no longer equal.
            Assert.False(paramControl.AreParameterSetsEqual());
        }

        [Fact]
        public void AnInvalidTextIsRejectedWithAWarningAndThePreviousTextBack()
        {
            Open(ChromType.EIC);
            Enter("m_TextMassRange", "100-200");
            Control field = Enter("m_TextMassRange", "100-abc");

            // The rejected text leaves the previous range in the set and restores that range's
            // text, formatted with two decimals. The warning quotes the rejected input.
            Assert.Equal(Ranges("100-200"), m_Current.IncludeMassRanges);
            Assert.Equal("100.00-200.00", field.Text);
            Assert.Contains("100-abc", m_Control.Warnings.GetError(field));
        }

        [Fact]
        public void AnMrmTransitionFillsBothCollections()
        {
            Open(ChromType.MRMChrom);
            // A transition written as "500.5->200.25" puts 500.5 as the centre of the m/z filter
            // and 200.25 as the centre of the included mass range. The per-segment extraction flag
            // ends up false.
            Enter("m_ComboTransition", "500.5->200.25");

            Assert.Equal(500.5, ((CenterWidthRange)m_Current.MzOfInterestFilter[0]).Center);
            Assert.Equal(200.25, ((CenterWidthRange)m_Current.IncludeMassRanges[0]).Center);
            Assert.False(m_Current.ExtractOneChromatogramPerScanSegment);
        }

        [Fact]
        public void ANegativeChargeStateTextGivesThatRange()
        {
            Open(ChromType.NLC);
            Enter("m_textChargeStateLimits", "-2--3");

            // The bounds stay in the order written, -2 then -3, with no reordering.
            Assert.Equal(new MinMaxRange(-2, -3), m_Current.ChargeStateLimits);
        }

        [Fact]
        public void CycleSumIsApplicableOnlyWithFixedCycleLengthData()
        {
            // The two file informations differ only in their last argument. With true, cycle sum
            // is applicable and its check box is visible; with false, it is not applicable and the
            // box is hidden.
            Open(ChromType.TotalIonChrom, new FileInformation(SeparationTechnique.Chromatography, IRMStatus.Success, DeviceType.Q1Scan, new[] { 1 }, true));
            Assert.True(m_Current[PSetExtractChrom.KeyDoCycleSum].Applicable);
            Assert.True(m_Control.Controls["m_ChkBoxDoCycleSum"].Visible);

            Open(ChromType.TotalIonChrom, new FileInformation(SeparationTechnique.Chromatography, IRMStatus.Success, DeviceType.Q1Scan, new[] { 1 }, false));
            Assert.False(m_Current[PSetExtractChrom.KeyDoCycleSum].Applicable);
            Assert.False(m_Control.Controls["m_ChkBoxDoCycleSum"].Visible);
        }

        [Fact]
        public void DefaultRestoresTheDefaults()
        {
            IParamControl paramControl = Open(ChromType.EIC);
            Control field = Enter("m_TextMassRange", "100-200");
            m_Current.IonPolarityFilter = IonPolarity.Negative;

            // Default returns the current set to the values of a new PSetExtractChrom and clears
            // the mass range text.
            paramControl.Default();

            Assert.True(new PSetExtractChrom().Equals(m_Current));
            Assert.Equal("", field.Text);
        }
    }
}
