/*
 * Makes one pack in the list clickable and shows how many are held. Initialize stores the pack,
 * adds a count badge when more than one pack is held, and adds a Button with sound listeners whose
 * click calls OnClickItem. OnClickItem asks the shared PackOpenController to choose an open mode
 * and records the pack id. It then sends the controller to the confirm dialog in bunch mode, or to
 * the open connection step otherwise.
 */
using UnityEngine;
using General;
using UniRx;
using UnityEngine.UI;
namespace PackOpen {
	/// <summary>
	/// パックリストのアイテムを管理するクラス
	/// </summary>
	public class PackListItem : MonoBehaviour {
		private PackData m_PackData;
		private Button m_Button;
		// Use this for initialization
		void Start () {
		}
		
		/// <summary>
		/// パックリストアイテムの初期化
		/// </summary>
		/// <param name="i_itemParam">パックパラメータデータ</param>
		/// <param name="i_countPrefab">パック個数表示プレハブ</param>
		public void Initialize( PackData i_itemParam, GameObject i_countPrefab)
		{
			this.m_PackData = i_itemParam;

			//パック個数表示
			if(this.m_PackData.count > 1) {
				var countTextObj = this.gameObject.CreateAddChild(i_countPrefab, true);
				var countText = countTextObj.transform.Find("count_all");
				if(countText) {
					var numViewer = countText.SafeGetComponent<SimpleNumberViewer>();
					if(numViewer) {
						numViewer.OnValueChange(this.m_PackData.count);
					}
				}
			}
			this.m_Button = gameObject.AddComponent<Button>();
			if (this.m_Button){
				this.m_Button.transition = Selectable.Transition.None;
				//インタラクティブON
				this.m_Button.interactable = true;
				this.m_Button.OnClickAsObservable().Subscribe (_ => this.OnClickItem()).AddTo (this);
				//共通SEリスナー
				CommonButtonSEListener seListener = this.m_Button.gameObject.AddComponent<CommonButtonSEListener>();
				seListener.ChangeCueIdTouch(CommonSEManager.CueId.kTouch);
				seListener.ChangeCueIdDecide(CommonSEManager.CueId.kDecide);
			}
		}
		public void OnClickItem()
		{
			PackOpenController _PackOpenController = PackOpenController.Instance;
			// OpenMode is read after this call, so the branch below depends on the mode
			// OnSelectOpenMode leaves set.
			_PackOpenController.OnSelectOpenMode();
			_PackOpenController.OpenPackId = m_PackData.id;

			if(_PackOpenController.OpenMode == eOpenMode.OPEN_BUNCH){
				//バンチパック時は
				_PackOpenController.OpenMode = eOpenMode.OPEN_BUNCH;
				//ダイアログに飛ぶ
				_PackOpenController.SetNextSequence(ePackOpenSequence.PACK_CONFIRM_DIALOG);
				_PackOpenController.GotoNextSequence();
			}else{
				_PackOpenController.OpenMode = eOpenMode.OPEN_SINGLE;
				//オープンに飛ぶ
				_PackOpenController.SetNextSequence(ePackOpenSequence.PACK_OPEN_CONNECT);
				_PackOpenController.GotoNextSequence();
			}
		}
	}
}
