/*
 * One avatar button in the selection grid. Initialize stores the agent id and shows its name. It
 * then loads the face material and, once that arrives, the sprite from the same path, and wires a
 * click to report the id. SelectAgent shows the selection mark only on the button whose id
 * matches. All subscriptions are tied to this component's lifetime through AddTo.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;

using DeckEdit;

using Alralin.Modules.StaticData.Data;
using Alralin.Modules.Managers;

namespace Terminal
{
	public class TerminalAvatarSelectButton : MonoBehaviour
	{
		//アバターの名前
		[SerializeField]
		private Text agentNameText;

		[SerializeField]
		private Image agentFaceIcon;

		//選択マーク
		[SerializeField]
		private Image selectedImage;

		public int agentID;

		public IEnumerator Initialize(PosessionAgentInfo avatarInfo, Action<int> onSelected)
		{
			agentID = avatarInfo.id;

			//アバターの名前を表示
			agentNameText.text = avatarInfo.name;

			//エイジェントのマテリアルをアバターに適応する
			agentFaceIcon.gameObject.SetActive(false);
			// For id 3 the appended part is
			// "atlas_deckEdit_pc_03/atlas_deckEdit_pc_03_01/atlas_deckEdit_pc_03_01".
			string agentImageFilePath = DeckAgentCustomizeDefine.agentImageFilePath + TerminalUtility.GetAgentIconFilePath(avatarInfo.id);

			DeckEditHelper.LoadMaterialAsObservable(agentImageFilePath)
				.Subscribe(material =>
				{
					this.agentFaceIcon.material = material;

					//エイジェントアバターのパスを取得
					//(xxx_xx_xx.asset)原型
					//(xxx_xx_xx)加工
					DeckEditHelper.LoadSpriteAsObservable(agentImageFilePath, avatarInfo.agentFaceIconFileName)
					.Subscribe(sprite =>
				   {
						//エイジェントアバターを適応する
						agentFaceIcon.sprite = sprite;
						// The icon was hidden before loading and is shown only after both the
						// material and the sprite have arrived.
						agentFaceIcon.gameObject.SetActive(true);
				   }).AddTo(this);
				}).AddTo(this);

			//押された時の処理
			this.button.OnClickAsObservable()
				.Subscribe(_ =>
				{
					onSelected(agentID);
				}).AddTo(this);

			// The coroutine ends at once; the loads keep running after the caller's yield returns.
			yield break;
		}

		[SerializeField]
		private Button button;

		//選択されたアバターIDを受け取って選択マークの表示/非表示を切り替える
		public void SelectAgent(int selectAgentID)
		{
			if (selectAgentID == agentID)
			{
				this.selectedImage.gameObject.SetActive(true);
			}
			else
			{
				this.selectedImage.gameObject.SetActive(false);
			}
		}
	}
}
