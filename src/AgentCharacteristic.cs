/*
 * Maps an agent characteristic to an icon name by using the enum value as an index into an array.
 */
using UnityEngine;

public enum AgentCharacteristic
{
	NONE = 0,
	RARE = 1
}

public static class AgentCharacteristicEX
{
	public static string ObtainStatus(this AgentCharacteristic value)
	{
		string[] 獲得状態 = { "", "icon_wakaba" };
		return 獲得状態[(int)value];
	}
}
