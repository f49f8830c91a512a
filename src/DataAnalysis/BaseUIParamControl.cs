using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Base of the parameter controls: the error, change and warning icons, the tooltip, the
    /// timer that holds a warning, and the parameter sets being edited.
    /// </summary>
    public class BaseUIParamControl : UserControl
    {
        /// <summary>
        /// How long a warning holds the focus in its field, in milliseconds.
        /// </summary>
        private const int WarningInterval = 2000;

        private IContainer m_Components = new Container();

        protected ErrorProvider m_ErrorProvider;
        protected ErrorProvider m_ChangeProvider;
        protected ErrorProvider m_WarningProvider;
        protected ToolTip m_ToolTip;
        protected Timer m_Timer;
        protected PSetReferences[] m_PSets;
        protected string m_ErrorInfo = string.Empty;

        public BaseUIParamControl()
        {
            m_ErrorProvider = CreateProvider(SystemIcons.Error);
            m_ChangeProvider = CreateProvider(SystemIcons.Information);
            m_WarningProvider = CreateProvider(SystemIcons.Warning);
            m_ToolTip = new ToolTip(m_Components);
            m_Timer = new Timer(m_Components);
            m_Timer.Interval = WarningInterval;
        }

        /// <summary>
        /// True when every current set equals its original.
        /// </summary>
        protected bool AreAllParameterSetsEqual()
        {
            foreach (PSetReferences psets in m_PSets)
            {
                if (psets.CurrentPSet != null && !Equals(psets.OriginalPSet, psets.CurrentPSet))
                    return false;
            }
            return true;
        }

        protected bool AreCurrentSetsValid()
        {
            foreach (PSetReferences psets in m_PSets)
            {
                if (psets.CurrentPSet != null && !psets.CurrentPSet.IsValid)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Raises Validating and Validated on every field shown.
        /// </summary>
        protected void DoForcedValidation()
        {
            ValidateChildren(ValidationConstraints.Selectable | ValidationConstraints.Enabled | ValidationConstraints.Visible);
        }

        /// <summary>
        /// Sets each current set in place to its defaults; false when there is none.
        /// </summary>
        protected bool SetParameterSetsToDefault()
        {
            bool done = false;
            foreach (PSetReferences psets in m_PSets)
            {
                PSetExtractChrom current = psets.CurrentPSet as PSetExtractChrom;
                if (current != null)
                {
                    current.CopyFrom(new PSetExtractChrom());
                    done = true;
                }
            }
            return done;
        }

        /// <summary>
        /// Sets each current set in place to a copy of its original; false when there is none.
        /// </summary>
        protected bool ResetUIControl()
        {
            bool done = false;
            foreach (PSetReferences psets in m_PSets)
            {
                PSetExtractChrom current = psets.CurrentPSet as PSetExtractChrom;
                PSetExtractChrom original = psets.OriginalPSet as PSetExtractChrom;
                if (current != null && original != null)
                {
                    current.CopyFrom(original);
                    done = true;
                }
            }
            return done;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Components.Dispose();
            base.Dispose(disposing);
        }

        private ErrorProvider CreateProvider(Icon icon)
        {
            ErrorProvider provider = new ErrorProvider(m_Components);
            provider.Icon = new Icon(icon, 16, 16);
            provider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            return provider;
        }
    }
}
