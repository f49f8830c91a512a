using System;
using System.Globalization;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A message for the user: the text of a message enum value, formatted with its arguments.
    /// </summary>
    public class UserMessage : IUserMessage
    {
        private Enum m_MessageId;
        private object[] m_Args;

        public UserMessage(int id, string source, ProgramModule module, Enum messageId, params object[] args)
        {
            m_MessageId = messageId;
            m_Args = args;
        }

        /// <summary>
        /// The text of the message id, found in the resources under "&lt;enum type&gt;_&lt;member&gt;",
        /// with the arguments put in its {0}, {1}... places.
        /// </summary>
        public string Message
        {
            get
            {
                string text = BaseUtilities.GetResourceString(m_MessageId.GetType().Name + "_" + m_MessageId, true);
                return string.Format(CultureInfo.CurrentUICulture, text, m_Args);
            }
        }
    }
}
