using UnityEngine.UI;

/// <summary>
/// Toggle helpers.
/// </summary>
public static class ToggleExtensions
{
	/// <summary>
	/// Sets isOn; onValueChanged is raised only when sendCallback is true (and the value changes).
	/// Without sendCallback it is raised, as Toggle's own Set(value) does.
	/// </summary>
	public static void Set(this Toggle toggle, bool value, bool sendCallback = true)
	{
		if (sendCallback) {
			toggle.isOn = value;
		} else {
			toggle.SetIsOnWithoutNotify(value);
		}
	}
}
