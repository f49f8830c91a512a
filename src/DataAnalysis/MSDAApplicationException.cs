using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// An error the application reports to the user through its user messages.
    /// </summary>
    public class MSDAApplicationException : Exception
    {
        private IUserMessage[] m_UserMessages;

        public MSDAApplicationException(IUserMessage message)
            : this(new IUserMessage[] { message })
        {
        }

        public MSDAApplicationException(IUserMessage[] messages)
        {
            m_UserMessages = messages;
        }

        public IUserMessage[] UserMessages
        {
            get { return m_UserMessages; }
        }

        /// <summary>
        /// The texts of the user messages, one per line.
        /// </summary>
        public override string Message
        {
            get
            {
                string[] texts = new string[m_UserMessages.Length];
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i] = m_UserMessages[i].Message;
                }
                return string.Join(Environment.NewLine, texts);
            }
        }
    }
}
