namespace UnityEngine.UI
{
    /// <summary>
    /// Toggle helpers.
    /// </summary>
    public static class ToggleExtensions
    {
        /// <summary>
        /// Sets isOn; onValueChanged is raised only when sendCallback is true (and the value changes).
        /// </summary>
        public static void Set(this Toggle toggle, bool value, bool sendCallback)
        {
            if (sendCallback)
            {
                toggle.isOn = value;
            }
            else
            {
                toggle.SetIsOnWithoutNotify(value);
            }
        }
    }
}
