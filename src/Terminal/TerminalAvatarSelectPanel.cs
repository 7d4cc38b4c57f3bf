/*
 * Builds the avatar selection grid. It destroys the old children, shows the panel, then creates
 * nine cells: avatar buttons for agent ids 1 to 7 and two empty ones. Picking an avatar plays the
 * SE cue whose value equals the agent id and opens a connecting window. It then sends the id minus
 * one to the user data. On success it refreshes the top avatar image and hides the panel; on
 * failure it reports the error message. The loading window is closed in both cases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using DeckEdit;

using Alralin.Modules.StaticData;
using Alralin.Modules.Managers;
using General;
using Terminal;


namespace Terminal
{
	public class TerminalAvatarSelectPanel : MonoBehaviour
	{
		[SerializeField]
		private GridLayoutGroup grid;

		[SerializeField]
		private GameObject background;

		//アバターデータ格納先　7人分
		[SerializeField]
		private GameObject agentButton;

		[SerializeField]
		private GameObject emptyButton;

		public IEnumerator Initialize()
		{
			foreach(Transform tf in grid.gameObject.transform){
				// Unity destroys these at the end of the frame, so the old children are still in
				// the grid while the new ones are added.
				GameObject.Destroy(tf.gameObject);
			}

			gameObject.SetActive(true);
			background.SetActive(true);
			grid.gameObject.SetActive(true);

			List<GameObject> buttonList = new List<GameObject>();
			for(int i = 0; i < 9; i++)
			{
				// Indices 0 to 6 become agent ids 1 to 7; indices 7 and 8 get the empty
				// placeholder.
				if (i <= 6)
				{
					//アバター情報を取得
					PosessionAgentInfo agentInfo = DeckEdit.UserDataManager.Instance.m_PossesionAgentManager.GetPosessionAgentInfo(i + 1);

					//ボタンを生成
					var button = UnityEx.CreateAddChild(grid.gameObject, agentButton, true);
					buttonList.Add(button);

					//TerminalAvatarSelectButtonの初期化およびアバターボタンが押された時の処理を登録
					yield return button.GetComponent<TerminalAvatarSelectButton>().Initialize((agentInfo), (_agentID) =>
			   {
						//決定SEを再生　SEはアバターIDに対応している
						SEManager<TerminalSEManager.CueId>.Instance.Play((TerminalSEManager.CueId)_agentID, null);

				   LoadingWindowManager.Instance.Open( LoadingWindowManager.OpenType.CONNECTING );
						//選択されたアバターIDを受け取りアバターの変更処理を行う
						Alralin.Modules.Managers.UserDataManager.Instance.User.SetAvatarId(_agentID - 1, delegate (Exception ex)
				   {
					   if (ex != null)
					   {
						   ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
					   }
					   else
					   {
						   TerminalController.Instance.TopController.UpdateAvatarImage();
						   gameObject.SetActive(false);
					   }
					   LoadingWindowManager.Instance.Close();
				   });
			   });
				}
					else
				{
					var button = UnityEx.CreateAddChild(grid.gameObject, emptyButton, true);
					buttonList.Add(button);
				}
			}
		}
	}
}
