/*
 * Test scene for the deck viewer: it creates the dialog, fade and general-data objects plus an
 * AssetLoader, applies the data source, waits for user data and loads deck 0. It then builds a
 * player deck from the starter deck's card counts and hands it to the ADeckViewController found in
 * the scene. DEBUG_DeckInstance holds that deck's values, and PreProcess decides whether a fade
 * runs before the viewer initializes.
 */
using System.Collections;
using System.Collections.Generic;
using Alralin;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Alralin.Modules.MatchMaking.Data;
using General;
using UniRx;
using UnityEngine;

namespace DeckEdit
{
	public class DebugDeckViewerController : MonoBehaviour
	{
		public GameObject m_DialogManager;
		public GameObject m_FadeManager;
		public GameObject m_GeneralDataManager;

		[SerializeField]
		private DataSource source = DataSource.Mock;

		// Use this for initialization
		private void Start()
		{
			Observable.FromCoroutine( () => {
				return StartProcess();
			})
			.StartAsCoroutine();
		}

		private IEnumerator StartProcess()
		{
			UnityEx.CreateAddChild(null, m_DialogManager);
			UnityEx.CreateAddChild(null, m_FadeManager);
			UnityEx.CreateAddChild(null, m_GeneralDataManager);

			GameObject go = new GameObject ("AssetLoader");
			go.AddComponent< AssetLoader>();
			yield return AssetLoader.Instance.Initialize().StartAsCoroutine();

			DebugServerDataSetup setup = new DebugServerDataSetup ();
			setup.Setup(source);

			// ユーザーデータの読み込み
			UserDataManager.Instance.Initialize(GAME_TYPE.NORMAL);
			yield return StartCoroutine(UserDataManager.Instance.CoWaitInitialize());

			UserDeckDataManager.Instance.Load( 0, GAME_TYPE.NORMAL );

			// Arguments in order: name, JokerId 1, CustomId 0, the card-count map from GetCards,
			// and valid set to true.
			DeckInstance deckInstance = new DEBUG_DeckInstance("DeckName", 1, 0, GetCards(), true);
			IPlayerDeckInfo deckInfo = new PlayerDeckInfo("playerName", 5, deckInstance);

			DeckSaveProcessController.Init();

			// The viewer has to be in the scene already; it is looked up by type rather than
			// created.
			ADeckViewController controller = FindObjectOfType<ADeckViewController>();

			PreProcess(controller, () =>
			{
				Observable.FromCoroutine(() =>
				{
					return controller.Initialize(deckInfo, () =>
					{
						Debug.Log("process end");
					});
				})
				.StartAsCoroutine(_ =>
				{
					Debug.Log("initialize end");
				});
			});
		}

		/// <summary>
		/// Turns the starter deck's card id list into a map from card id to copy count. A new entry
		/// is made whenever an id differs from the one before it, and its value counts that id
		/// across the whole list; for example, ids [10, 10, 20] give {10: 2, 20: 1}.
		/// </summary>
		private Dictionary<int, int> GetCards()
		{
			Dictionary<int, int> Cards = new Dictionary<int, int>();

			// デッキからデッキ構築
			var loadDeck = StaticDataManager.Instance.LoadDeck( StaticDeckType.Starter, 0 );

			var cardIds = loadDeck.Cards;
			int nowCount = 0;
			// Starting at -1 makes the first id always register, as long as no card id is -1.
			int nowId = -1;
			for ( int i = 0; cardIds.Count > i; i++ )
			{
				if ( nowId != cardIds[i] )
				{
					// nowIdが切り替わるので新しく登録
					nowId = cardIds[i];

					// 数を数える
					nowCount = new List<int>(cardIds).FindAll( (int id) => { return ( id == nowId ); } ).Count;

					Cards.Add( nowId, nowCount );
				}
			}

			return Cards;
		}

		private void PreProcess(ADeckViewController controller, System.Action callback)
		{
			// Exact type match: only DeckViewController itself runs the callback at once; any
			// other ADeckViewController type first gets a fade out of duration 0, and the callback
			// runs when that fade completes.
			if (controller.GetType() == typeof(DeckViewController))
			{
				callback();
			}
			else
			{
				SingletonMonoBehaviour<FadeManager>.Instance.SetColor(new Color(255, 255, 255, 0));
				SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0, () =>
				{
					callback();
				});
			}
		}
	}

	/// <summary>
	/// Deck data whose values are set once in the constructor; only Name has a public setter.
	/// </summary>
	public class DEBUG_DeckInstance : DeckInstance
	{
		public DEBUG_DeckInstance(string Name, int JokerId, int CustomId, Dictionary<int, int> Cards, bool IsValid)
		{
			this.Name = Name;
			this.JokerId = JokerId;
			this.CustomId = CustomId;
			this.Cards = Cards;
			this.IsValid = IsValid;
		}

		public string Name { get; set; }

		public int JokerId { get; private set; }

		public int CustomId { get; private set; }

		public Dictionary<int, int> Cards { get; private set; }

		public bool IsValid { get; private set; }
	}
}
