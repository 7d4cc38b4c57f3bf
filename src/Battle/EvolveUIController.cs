/*
 * Shows a large card image with its name and BP during an evolution effect and plays the effect's
 * animation once. Initialize switches the object on, fills the card view, name and BP from the
 * unit info and starts the clip. Update hides the object as soon as the animation reports that it
 * has finished, and IsEnd lets callers wait for that.
 */
using UnityEngine;
using UnityEngine.UI;
using General;

namespace Battle
{
    /// <summary>
    /// デジメボルーションの演出UI
    /// </summary>
    public class EvolveUIController : MonoBehaviour
    {
        private static readonly string ObjPath_CardImage = "cardlarge";
        private static readonly string ObjPath_UnitName = "nameplate/text_unitname";
        private static readonly string ObjPath_DigitBp = "nameplate/digit_BP";

        private static readonly int AnimHash = Animator.StringToHash("EvolveUI");

        private BattleCardImage m_Image;
        private Text m_NameText;
        private SimpleNumberViewer m_Bp;

        private Animator m_Anim;

        private void Awake()
        {
            // SafeGetComponent is used for the three child views, looked up by path under this
            // object.
            m_Image = transform.FindChild(ObjPath_CardImage).SafeGetComponent<BattleCardImage>();
            m_NameText = transform.FindChild(ObjPath_UnitName).SafeGetComponent<Text>();
            m_Bp = transform.FindChild(ObjPath_DigitBp).SafeGetComponent<SimpleNumberViewer>();
            m_Anim = GetComponent<Animator>();
        }

        public void Initialize(UnitInfo info)
        {
            gameObject.SetActive(true);
            SetImage(info.CardInfo);
            SetName(info.CardInfo.BaseCardInfo.Name);
            SetBp(info.Bp);
            
            // Play starts the clip, and Update(0) applies its first frame at once instead of
            // waiting for the next animator step.
            m_Anim.Play(AnimHash);
            m_Anim.Update(0);
        }

        public bool IsEnd()
        {
            return m_Anim.IsAnimationEnd();
        }

        private void Update()
        {
            // Checked every frame while the object is active; Initialize switches it on again for
            // the next effect.
            if (IsEnd())
            {
                gameObject.SetActive(false);
            }
        }

        private void SetImage(CardInfo card)
        {
            m_Image.Initialize(card);
        }

        private void SetName(string name)
        {
            m_NameText.text = name;
        }

        private void SetBp(int bp)
        {
            // BP is shown through the number viewer rather than as plain text.
            m_Bp.OnValueChange(bp);
        }
    }
}
