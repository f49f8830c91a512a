using System;
using System.Globalization;
using System.Windows.Forms;
using Agilent.MassSpectrometry.DataAnalysis.Properties;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Helpers of the parameter controls: reading ranges typed by the user and showing the
    /// error, change and warning icons of a control.
    /// </summary>
    public static class UIControlUtilities
    {
        public static void SetToolTip(ToolTip toolTip, Control control, string text)
        {
            toolTip.SetToolTip(control, text);
        }

        /// <summary>
        /// Reads comma-separated entries in the UI culture: "a-b" gives a MinMaxRange, a single
        /// value the range the mode names (Width: full width; Ppm: full width in ppm;
        /// Asymmetric: asymLow below, asymHigh above). Blank text gives an empty collection; a
        /// bad number throws FormatException.
        /// </summary>
        public static RangeCollection CreateRangeCollection(string userString, double width, double asymLow, double asymHigh, SingleMzExpansionMode mode)
        {
            RangeCollection ranges = new RangeCollection();
            if (userString.Trim().Length == 0)
                return ranges;
            foreach (string entry in userString.Split(','))
            {
                string text = entry.Trim();
                // The first character may be a minus sign, so the separator is looked for after it.
                int dash = text.Length > 1 ? text.IndexOf('-', 1) : -1;
                if (dash > 0)
                {
                    ranges.Add(new MinMaxRange(Convert.ToDouble(text.Substring(0, dash), CultureInfo.CurrentUICulture),
                                               Convert.ToDouble(text.Substring(dash + 1), CultureInfo.CurrentUICulture)));
                    continue;
                }
                double value = Convert.ToDouble(text, CultureInfo.CurrentUICulture);
                if (mode == SingleMzExpansionMode.Ppm)
                    ranges.Add(new CenterWidthPpmRange(value, width));
                else if (mode == SingleMzExpansionMode.Asymmetric)
                    ranges.Add(new AsymmetricRange(value, asymLow, asymHigh));
                else
                    ranges.Add(new CenterWidthRange(value, width));
            }
            return ranges;
        }

        /// <summary>
        /// True when no range of the collection holds values.
        /// </summary>
        public static bool CheckForEmptyRanges(RangeCollection ranges)
        {
            foreach (IRange range in ranges)
            {
                if (!range.IsEmpty())
                    return false;
            }
            return true;
        }

        public static bool AreMassRangesEqual(RangeCollection a, RangeCollection b)
        {
            return Equals(a, b);
        }

        /// <summary>
        /// Removes the error, change and warning icons and the tooltip of the control.
        /// </summary>
        public static void ClearIcons(Control control, ErrorProvider errorProvider, ErrorProvider changeProvider, ErrorProvider warningProvider, ToolTip toolTip)
        {
            errorProvider.SetError(control, string.Empty);
            changeProvider.SetError(control, string.Empty);
            warningProvider.SetError(control, string.Empty);
            toolTip.SetToolTip(control, string.Empty);
        }

        /// <summary>
        /// For a control showing a warning: once the timer has stopped the warning is removed and
        /// true returned; while it runs, false (the warning stays). True when there is none.
        /// </summary>
        public static bool HandleWarnings(Timer timer, ErrorProvider warningProvider, Control control)
        {
            if (warningProvider.GetError(control) == string.Empty)
                return true;
            if (timer.Enabled)
                return false;
            warningProvider.SetError(control, string.Empty);
            return true;
        }

        /// <summary>
        /// Compares the parameter of the usage key in the control's Tag in both sets: when it
        /// changed, the control gets the change icon and a tooltip naming originalValue,
        /// otherwise both are removed. A disabled control is left alone.
        /// </summary>
        public static void CheckForChangedParamAndSetIcon(IParameterSet current, IParameterSet original, Control control, ErrorProvider errorProvider,
                                                          ErrorProvider changeProvider, ErrorProvider warningProvider, string originalValue, ToolTip toolTip)
        {
            if (!control.Enabled)
                return;
            string key = control.Tag as string;
            if (current[key].ValueString != original[key].ValueString)
            {
                string text = string.Format(CultureInfo.CurrentUICulture, Resources.ChangeProvider, originalValue);
                ClearIcons(control, errorProvider, changeProvider, warningProvider, toolTip);
                changeProvider.SetError(control, text);
                toolTip.SetToolTip(control, text);
            }
            else
            {
                changeProvider.SetError(control, string.Empty);
                toolTip.SetToolTip(control, string.Empty);
            }
        }
    }
}
