/*
 * Loads the agent info JSON from Resources and wraps the parsed list in an observable that emits
 * once.
 */
using System;
using UniRx;
using UnityEngine;

namespace DeckEdit
{
	public class ServerDeckAgentCustomize 
	{
		public static IObservable<PosessionAgentInfos> GetAgentInfo()
		{
			TextAsset jsonFile = Resources.Load(DeckAgentCustomizeDefine.agentInfosPath) as TextAsset;
			return Observable.Return(JsonUtility.FromJson<PosessionAgentInfos>(jsonFile.text));
		}
	}
}
