/*
 * Startup sequence for the agent customize screen: it creates and initializes an AssetLoader,
 * applies the chosen data source, waits for user data, loads deck 0, then initializes the assigned
 * controller and opens it.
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
	public class DebugDeckAgentCustomizeController : MonoBehaviour
	{
		[SerializeField]
		private DeckAgentCustomizeController Controller;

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
			GameObject go = new GameObject ("AssetLoader");
			go.AddComponent< AssetLoader>();
			// The loader finishes initializing before the data setup and user data load that
			// follow.
			yield return AssetLoader.Instance.Initialize().StartAsCoroutine();

			DebugServerDataSetup setup = new DebugServerDataSetup ();
			setup.Setup(source);


			// ユーザーデータの読み込み
			UserDataManager.Instance.Initialize(GAME_TYPE.NORMAL);
			// The deck load below is issued only after user data reports it has finished
			// initializing.
			yield return StartCoroutine(UserDataManager.Instance.CoWaitInitialize());


			// デッキの読み込み
			int deckId = 0;
			Debug.Log( "DebugEditRoot deckId:" + deckId );
			UserDeckDataManager.Instance.Load( deckId, GAME_TYPE.NORMAL );

			Observable.FromCoroutine( () => {
				// Open is called in the completion handler, so it waits until the Initialize
				// coroutine has completed.
				return Controller.Initialize( () => {
					Debug.Log("process end");
				});
			})
			.StartAsCoroutine(_ => {
				Debug.Log("initialize end");
				Controller.Open(null);
			});
		}
	}
}
