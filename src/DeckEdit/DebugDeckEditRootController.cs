/*
 * Debug controller for the deck edit root scene, built on ADebugController's hooks. It hides its
 * debug object on Awake and reports no process end. In coSetup it applies the data source, waits
 * for user data, writes the deck edit launch settings to PlayerPrefs, then fades out and starts
 * the root controller.
 */
using Alralin;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using General;
using System.Collections;
using UnityEngine;

namespace DeckEdit
{
	public class DebugDeckEditRootController : ADebugController
	{
		[SerializeField]
		private GameObject m_DebugObject;

		public DataSource dataSource = DataSource.Mock;

		protected override void Awake()
		{
			m_DebugObject.SetActive(false);
		}

		protected override void RemoveUnnecessaryObject()
		{
		}

		protected override bool IsProcessEnd()
		{
			return false;
		}

		protected override IEnumerator coSetup()
		{
			// ユーザーサーバーデータの設定
			var setup = new DebugServerDataSetup();
			setup.Setup(dataSource);

			// ユーザーデータの読み込み
			UserDataManager.Instance.Initialize(GAME_TYPE.NORMAL);
			yield return StartCoroutine(UserDataManager.Instance.CoWaitInitialize());
			// Written before StartProcess runs: normal deck type, deck id 0, and 1 for the
			// own-deck key.
			PlayerPrefs.SetInt(DeckEditDefine.KEY_CALL_SCENE_TYPE, (int)DeckEditDefine.DECK_TYPE.NORMAL);
			PlayerPrefs.SetInt(DeckEditDefine.KEY_LOAD_DECK_ID, 0);
			PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_OWN_DECK, 1);

			SingletonMonoBehaviour<FadeManager>.Instance.SetColor(new Color(255, 255, 255, 0));
			// StartProcess runs only from the fade's completion callback, which is reached after a
			// fade of duration 0.
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0, () =>
			{
				SingletonMonoBehaviour<DeckEditRootController>.Instance.StartProcess();
			});
		}
	}
}
