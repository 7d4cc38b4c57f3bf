/*
 * Plays the sounds of one friend-list tab: a touch sound on pointer down and, on click, a
 * page-change sound only while this tab is not the selected list type. Start registers the
 * "BANK_MENU" cue sheet and returns if that yields null, leaving the click cue at its serialized
 * value. Otherwise it keeps isOn equal to whether FriendListController's FriendListType matches
 * listType, and each change of isOn sets onPointerClickSE to kNone when selected or kChangePage
 * when not.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using General;

namespace Friend
{
    public class FriendListTabSEManager : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        [SerializeField]
        private FriendListController.ListType listType;
        [SerializeField]
        private MenuSEManager.CueId onPointerClickSE;

        private ReactiveProperty<bool> isOn = new ReactiveProperty<bool>();

        private void Start()
        {
            if (CriAtomWrapper.AddCueSheet("BANK_MENU", "BANK_MENU.acb", "BANK_MENU.awb", SingletonMonoBehaviour<SoundBindManager>.Instance.BinderInfo) == null)
            {
                return;
            }

            // Seeded before the subscriptions; ObserveEveryValueChanged then polls FriendListType
            // each frame and updates isOn only when the match result changes.
            isOn.Value = SingletonMonoBehaviour<FriendListController>.Instance.FriendListType == listType;
            SingletonMonoBehaviour<FriendListController>.Instance.ObserveEveryValueChanged(c => c.FriendListType).Subscribe(friendListType =>
            {
                if (isOn.Value != (friendListType ==listType))
                {
                    isOn.Value = friendListType == listType;
                }
            }).AddTo(this);

            // ReactiveProperty pushes its current value on subscribe, so the serialized click cue
            // is replaced right away, not just on the first tab change.
            this.isOn.Subscribe(on =>
            {
                if (on)
                {
                    this.onPointerClickSE = MenuSEManager.CueId.kNone;
                }
                else
                {
                    this.onPointerClickSE = MenuSEManager.CueId.kChangePage;
                }
            }).AddTo(this);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kTouch, null);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>.Instance.Play(this.onPointerClickSE, null);
        }
    }
}
