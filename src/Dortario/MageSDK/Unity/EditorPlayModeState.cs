namespace Dortario.MageSDK.Unity
{
    /// <summary>
    /// Editor play mode state.
    /// </summary>
    public enum EditorPlayModeState
    {
        /// <summary>
        /// Stopped is 0, so an unset state reads as Stopped.
        /// </summary>
        Stopped,
        Playing,
        Paused
    }
}
