/*
 * Test entry for the deck edit screen. It adds the common UI prefab under the canvas, applies the
 * data source, waits for user data, loads deck 0 and calls DeckSaveProcessController.Init. It then
 * initializes the common UI with the current deck and wires its back button and agent customize
 * panel to the scene's DeckEditManager. Finally it starts that manager's Initialize without
 * waiting for it.
 */
using System.Collections;
using Alralin;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using DeckEdit;
using General;
using UniRx;
using UnityEngine;

namespace DeckEdit
{
	public class DebugDeckEditController : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_CanvasObj;

		[SerializeField]
		private GameObject m_PrefabCommonUI;

		[SerializeField]
		private DataSource source = DataSource.Mock;

		private void Start()
		{
			Observable.FromCoroutine( () => {
				return StartProcess();
			})
			.StartAsCoroutine();
		}

		private IEnumerator StartProcess()
		{
			GameObject go = UnityEx.CreateAddChild ( m_CanvasObj, m_PrefabCommonUI );
			// As the first sibling it is drawn behind the canvas's other children.
			go.transform.SetAsFirstSibling();

			DebugServerDataSetup setup = new DebugServerDataSetup ();
			setup.Setup(source);

			// ユーザーデータの読み込み
			UserDataManager.Instance.Initialize(GAME_TYPE.NORMAL);
			yield return StartCoroutine(UserDataManager.Instance.CoWaitInitialize());

			// デッキの読み込み
			int deckId = 0;
			Debug.Log( "DebugEditRoot deckId:" + deckId );
			UserDeckDataManager.Instance.Load( deckId, GAME_TYPE.NORMAL );

			DeckSaveProcessController.Init();

			// DeckEditManager has to exist in the scene already; it is found here, not created.
			DeckEditManager DeckEdit = FindObjectOfType<DeckEditManager>();
			DeckEditCommonUIController CommonUI = go.GetComponent<DeckEditCommonUIController>();

			// UI表示用Dataの初期化
			yield return Observable.FromCoroutine( () => {
				return CommonUI.Initialize(UserDeckDataManager.Instance.CurrentDeckData);
			})
			.StartAsCoroutine(_ => {
				CommonUI.SetActionOnClickBackButton(() => DeckEdit.BackButtonProcess());
				CommonUI.SetActionOnClickAgentCustomizePanel(() => DeckEdit.CallAgentCustomize());
			});

			Observable.FromCoroutine( () => {
				return DeckEdit.Initialize();
			})
			.StartAsCoroutine(_ => {
				Debug.Log("initialize end");
			});
		}
	}
}
