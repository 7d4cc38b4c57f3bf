/*
 * Shows the action indicator in the unit's colour by jumping two child Animators to the frame
 * chosen by the CardColor value. The colour is kept so it can be applied again on every View and
 * OnEnable.
 */
#pragma warning disable 219

using UnityEngine;


namespace Battle
{
    public class UnitActionRightViewCotroller : MonoBehaviour
    {
        Alralin.Modules.StaticData.Types.CardColor m_Color;
        private static readonly string ObjPath_ActionEffect = "Null/kdm_eff_circle_ohm_00";

        private static readonly string ObjPath_ActionCircle = "Null01/kdm_eff_te_circle_ohm_a_00";


        void Awake()
        {
            // Stays Dummy until Init gives a real colour.
            m_Color = Alralin.Modules.StaticData.Types.CardColor.Dummy;
        }

        public void Init(Alralin.Modules.StaticData.Types.CardColor elem)
        {
            m_Color = elem;
        }

        /// <summary>
        /// Applies the colour frame again each time the object is enabled.
        /// </summary>
        void OnEnable()
        {
            SetColor(m_Color);
        }

        public void View()
        {
            gameObject.SetActive(true);
            SetColor(m_Color);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void SetColor(Alralin.Modules.StaticData.Types.CardColor color)
        {
            SetAnimFrame(color, ObjPath_ActionEffect);
            SetAnimFrame(color, ObjPath_ActionCircle);
        }

        private void SetAnimFrame(Alralin.Modules.StaticData.Types.CardColor color, string path) 
        {
            Animator animator = transform.FindChild(path).GetComponent<Animator>();
            
            // Advances by zero time so the current state's clip info can be read in the same
            // frame.
            animator.Update(0.0f);

            var clips = animator.GetCurrentAnimatorClipInfo(0);

            // With no clip on layer 0 there is no frame to pick, and the animator is left as it
            // is.
            if (clips.Length == 0)
            {
                return;
            }

            var clip = clips[0].clip;
            
            // The colour's numeric value is used as a frame index. Value 2 at 30 fps gives 2 / 30,
            // about 0.067 s. In a 1 s clip that is a normalized time of about 0.067 for Play.
            float time = (int)color / clip.frameRate;
            var info = animator.GetCurrentAnimatorStateInfo(0);
            var hash = info.shortNameHash;

            animator.Play(hash, 0, time / clip.length);
        }
    }
}
