using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A message for the user: the text of a message enum value, formatted with its arguments.
    /// </summary>
    public class UserMessage : IUserMessage
    {
        private int m_Id;
        private string m_Source;
        private ProgramModule m_Module;
        private Enum m_MessageId;
        private object[] m_Args;

        public UserMessage(int id, string source, ProgramModule module, Enum messageId, params object[] args)
        {
            m_Id = id;
            m_Source = source;
            m_Module = module;
            m_MessageId = messageId;
            m_Args = args;
        }

        public string Message
        {
            get { throw new NotImplementedException(); }
        }
    }
}
