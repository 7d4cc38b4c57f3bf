/*
 * Builds the pack selection list and slides it off screen. Initialize clears the layout container,
 * then starts one asynchronous prefab load per entry in the shared PackOpenController pack list.
 * Each load callback adds the loaded object under the layout, attaches a PackListItem and hands it
 * the pack and the count prefab. StartWipeOut slides the scroll view with DOTween and calls the
 * given action after the tween stops.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx;
using General;

namespace PackOpen {
	public class PackListController : MonoBehaviour {
		//リストアイテムのプレハブ
		[Tooltip("リストアイテムのプレハブ")]
		[SerializeField]
		private GameObject m_ItemPrefab;

		//パックリスト
		[SerializeField]
		[Tooltip("パックリスト")]
		private List<GameObject> m_PackDataList;

		//パック個数
		[SerializeField]
		[Tooltip("パック個数")]
		private GameObject m_PackCount;

		//レイアウトリストプレハブ
		[Tooltip("レイアウトリスト")]
		[SerializeField]
		private GameObject m_LayoutList;

		//スクロールビュー
		[Tooltip("スクロールビュー")]
		[SerializeField]
		private Transform m_ScrollView;

		public GameObject ItemPrefab{get{return this.m_ItemPrefab;}}
		public GameObject LayoutList{get{return this.m_LayoutList;}}
		public Transform ScrollView{get{return this.m_ScrollView;}}


		// Use this for initialization
		void Start () {

		}
		
		public void Initialize(){
			// Destroy is deferred to the end of the frame, so the old items still exist while the
			// new loads start.
			foreach (Transform child in this.LayoutList.transform) {
				GameObject.Destroy(child.gameObject);
			}
			var packOpenController = PackOpenController.Instance;
			packOpenController.m_PackDataList.ForEach((pack)=>{

				// プレハブロード
				Observable.FromCoroutine(() => PackPrefabLoader.LoadAsyncPack(pack.iconId, (packObj) =>{
					var item = LayoutList.CreateAddChild(packObj, true).AddComponent<PackListItem>();
					item.Initialize(pack, this.m_PackCount);
				})
				).Subscribe().AddTo(this);
			});
			//アクティブ
			this.gameObject.SetActive(true);
			//スクロールビューの位置を戻す
			RectTransform scroll_rt = this.ScrollView.GetComponent<RectTransform>();
			if(scroll_rt != null) {
				scroll_rt.anchoredPosition = new Vector2(0,0);
			}
		}
		#region 演出
		// 全体へのActionと紐付けされる
		public void StartWipeOut(UnityEngine.Events.UnityAction i_action) {
			this.StartCoroutine(this.WipeOut(i_action));
		}
		IEnumerator WipeOut (UnityEngine.Events.UnityAction i_action) {
			Debug.Log("WipeOut Start !!");

			var mySequence = DOTween.Sequence();
			mySequence.Append(this.ScrollView.DOLocalMoveX(3000  ,0.5f));

			// Checks once per frame, so the action runs only after the half-second slide to x 3000
			// has finished.
			while(mySequence.IsPlaying ()){
				yield return null;
			}

			Debug.Log("WipeOut End !!");

			if ( i_action != null){
				i_action(  );
			}
			yield break;
		}
		#endregion
		public void Reset(){

		}
	}
}
