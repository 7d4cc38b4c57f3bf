/*
 * Holds the sample decks offered when creating a deck from a sample. A lazily created singleton
 * loads a JSON text asset and parses it with JsonUtility into SampleDeckDatas. The controller then
 * looks entries up by agent ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UniRx;
using DeckEdit;

namespace DeckList
{
	[System.Serializable]
	public class SampleDeckDatas
	{
		/// <summary>
		/// JsonUtility fills private fields only when they are marked SerializeField, and the JSON
		/// keys must match field names such as m_SampleDeckList.
		/// </summary>
		[SerializeField]
		private List<SampleDeckData> m_SampleDeckList;

		public List<SampleDeckData> SampleDeckList { get { return m_SampleDeckList; } }
	}

	[System.Serializable]
	public class SampleDeckData
	{
		[SerializeField]
		protected int		m_AgentId;
		[SerializeField]
		protected string	m_Name;

		[SerializeField]
		protected int		m_AbilityId;
		[SerializeField]
		protected string	m_Description;

		[SerializeField]
		protected List<int>	m_CardIds;

		public int AgentId { get { return m_AgentId; } }
		public string Name { get { return m_Name; } }

		public int AbilityId { get { return m_AbilityId; } }
		public string Description { get { return m_Description; } }

		/// <summary>
		/// Wraps the list in a new read-only view on each call, so callers cannot change the card
		/// IDs.
		/// </summary>
		public ReadOnlyCollection<int> CardIds { get { return m_CardIds.AsReadOnly(); } }
	}

	public class DeckListDefine
	{
		// スプライト格納フォルダ（Resourcesフォルダからの間）
		public static string deckListIconFilePath		= "Textures/DeckEdit/UI/atlas_decklist_01/atlas_decklist_01";
		public static string deckListSampleDeckFilePath	= "Texts/DeckEdit/SampleDeckList";
	}

	public class DeckListSampleDeckDataManager
	{
		private DeckListSampleDeckDataManager(){}

		private static DeckListSampleDeckDataManager m_Instance = null;
		public static DeckListSampleDeckDataManager Instance
		{
			get
			{
				if( m_Instance == null )
				{
					// Created on first access; the private constructor leaves Instance as the only
					// way to get one.
					m_Instance = new DeckListSampleDeckDataManager();
				}

				return m_Instance;
			}
		}

		public SampleDeckDatas SampleDeckDatas	{ get; private set; }

		public IEnumerator Initialize()
		{
			// Once the data is parsed, later calls return at once, so the file is read only once
			// per run.
			if (SampleDeckDatas != null) yield break;

			yield return DeckEditHelper.LoadTextAsObservable(DeckListDefine.deckListSampleDeckFilePath).StartAsCoroutine(textAsset =>
			{
				// Parsing happens in the load callback, so SampleDeckDatas stays null until
				// loading completes.
				SampleDeckDatas = JsonUtility.FromJson<SampleDeckDatas>(textAsset.text);
			});
		}
	}
}
