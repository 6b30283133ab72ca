namespace Ranorex.Core
{
    /// <summary>
    /// The recording state that an editor hands to the spy before the user picks elements for it.
    /// </summary>
    public static class TestSuiteUtil
    {
        /// <summary>
        /// What the next element selection in the spy is for.
        /// </summary>
        public enum RecordingState
        {
            ReadyForSelectToImportFolderToRepo,
            ReadyForSelectToImportItemToRepo,
        }

        static RecordingState? currentRecordingState;

        /// <summary>
        /// Sets the state of the next element selection.
        /// </summary>
        public static void SetRecordingState(RecordingState state)
        {
            currentRecordingState = state;
        }
    }
}
