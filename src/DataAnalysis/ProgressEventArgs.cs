/*
 * Progress report passed to ProgressEventHandler, carrying a stage, a message and a percentage,
 * all set once in the constructor with no setters.
 */
using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The progress of a running algorithm.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        private ProgressStage m_ProgressStage;
        private string m_StageMessage;
        private int m_PercentComplete;

        /// <summary>
        /// percentComplete is stored as given; nothing here limits it to the range 0 to 100.
        /// </summary>
        public ProgressEventArgs(ProgressStage stage, string stageMessage, int percentComplete)
        {
            m_ProgressStage = stage;
            m_StageMessage = stageMessage;
            m_PercentComplete = percentComplete;
        }

        public ProgressStage ProgressStage
        {
            get { return m_ProgressStage; }
        }

        public string StageMessage
        {
            get { return m_StageMessage; }
        }

        public int PercentComplete
        {
            get { return m_PercentComplete; }
        }
    }
}
