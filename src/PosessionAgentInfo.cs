/*
 * Serializable agent records that JsonUtility fills from the agent info JSON, plus a list wrapper
 * with lookup by id.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class PosessionAgentInfo
{
	public int id;
	public string name;
	public int jokerID;

	[SerializeField]
	private string characteristic;

	public string agentIconFilePath;
	public string agentIconFileName;
	public string agentFaceIconFileName;
	public string agentDeckListIconFileName;

	/// <summary>
	/// Compares the stored string with the enum member names exactly, so "RARE" gives RARE and any
	/// other string throws.
	/// </summary>
	public AgentCharacteristic GetCharacteristic()
	{
		foreach (AgentCharacteristic item in Enum.GetValues(typeof(AgentCharacteristic)))
		{
			if (Enum.GetName(typeof(AgentCharacteristic), item) == characteristic)
			{
				return item;
			}
		}
		throw new UnityException("Not Found AgentCharacteristic");
	}
}

[Serializable]
public class PosessionAgentInfos
{
	[SerializeField]
	private PosessionAgentInfo[] agentList;

	public PosessionAgentInfo[] AgentList { get{ return agentList; } }

	/// <summary>
	/// Returns the first agent with this id; First throws when none matches.
	/// </summary>
	public PosessionAgentInfo GetAgentInfo(int id)
	{
		return AgentList.Where( agentInfo => agentInfo.id == id ).First();
	}
}
