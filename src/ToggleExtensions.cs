using UnityEngine.UI;

/// <summary>
/// Toggle helpers.
/// </summary>
public static class ToggleExtensions
{
	/// <summary>
	/// Sets isOn; onValueChanged is raised, when the value changes, only if sendCallback is true (the default).
	/// </summary>
	public static void Set(this Toggle toggle, bool value, bool sendCallback = true)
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
