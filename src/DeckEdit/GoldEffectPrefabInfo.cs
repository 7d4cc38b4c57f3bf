/*
 * An inspector-serialized pair of a card category and a prefab, with no accessors.
 */
using Alralin.Modules.StaticData.Types;
using General;
using UnityEngine;

namespace DeckEdit
{
	[System.Serializable]
	public class GoldEffectPrefabInfo
	{
		[SerializeField]
		private CardCategory m_Category ;
		[SerializeField]
		private GameObject m_Prefab ;
	}
}
