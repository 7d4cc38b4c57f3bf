/*
 * One CP pip in a CP panel. ChangeActive records whether the pip lies within the current cap.
 * ChangeState shows the filled sprite for an available point, the empty sprite for a pip only
 * within the cap, or hides it otherwise, and spawns a use or gain effect when the state flips.
 * LoadSprite must run after SetIsLarge, which chooses large or normal sprites, and before
 * ChangeState reads them. LoadSprite adds both keys, so a second call throws.
 */
using System.Collections.Generic;
using General;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class CapacityPointObject : MonoBehaviour
    {
        enum EAnim
        {
            Idle,
            Used,
            Select,

            Num,
        }

        private bool m_IsOpen;
        private bool m_IsActive;
        private bool m_IsLarge;
        private Image m_Image;
        private Animator m_Anim;
        private Dictionary<bool, Sprite> m_Sprites = new Dictionary<bool, Sprite>();

        public void SetIsLarge(bool value)
        {
            m_IsLarge = value;
        }

        private void Awake()
        {
            m_Image = this.gameObject.SafeGetComponent<Image>();
            m_IsOpen = false;
            m_IsActive = false;
            m_Anim = GetComponent<Animator>();
            AnimationUse(false);
        }

        public void LoadSprite()
        {
            m_Sprites.Add(true, SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetPlayerCP(true, m_IsLarge));
            m_Sprites.Add(false, SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetPlayerCP(false, m_IsLarge));
        }

        public void ChangeState(bool isActive)
        {
            ChangeState(isActive, true);
        }

        public void ChangeState(bool isActive, bool isEffect)
        {
            bool IS_USE = true;

            // 表示on/off
            m_Image.enabled = (isActive || m_IsOpen);

            // スプライト変更
            if (isActive)
            {
                // When the pip is neither active nor open, the sprite is left as it is because the
                // image is disabled anyway.
                m_Image.sprite = m_Sprites[true];
            }
            else if (m_IsOpen)
            {
                m_Image.sprite = m_Sprites[false];
            }

            // エフェクト
            if (isEffect && isActive != m_IsActive)
            {
                // The effect follows the previous state: going from active to inactive plays the
                // use effect, and inactive to active plays the gain effect. Nothing plays when
                // isEffect is false or the state is unchanged.
                var u = m_IsActive == IS_USE;

                if (m_IsLarge)
                {
                    // Effects are spawned under the pip's grandparent at the pip's world position,
                    // so the pip must sit two levels below that object.
                    if (u)
                        SingletonMonoBehaviour<UIEffectManager>.Instance.SetCpUseLargeEffect(transform.parent.parent.gameObject, transform.position);
                    else
                        SingletonMonoBehaviour<UIEffectManager>.Instance.SetCpGetLargeEffect(transform.parent.parent.gameObject, transform.position);
                }
                else
                {
                    if (u)
                        SingletonMonoBehaviour<UIEffectManager>.Instance.SetCpUseEffect(transform.parent.parent.gameObject, transform.position);
                    else
                        SingletonMonoBehaviour<UIEffectManager>.Instance.SetCpGetEffect(transform.parent.parent.gameObject, transform.position);
                }
            }

            m_IsActive = isActive;
        }

        public void ChangeActive(bool open)
        {
            m_IsOpen = open;
        }

        public void AnimationUse(bool isUse)
        {
            if (m_Anim)
            {
                m_Anim.enabled = isUse;
                m_Anim.Play(0);
                if (!isUse)
                {
                    // Turning the animator off restores white, so the stopped animation leaves no
                    // tint on the image.
                    m_Image.color = Color.white;
                }
            }
        }
    }
}
