/*
 * Marks a unit as able to act and shows or hides its action indicator and overclock effect. Awake
 * finds the two child controllers and the parent Unit, and InitColor passes the card colour on to
 * both. Activate and Deactivate switch Actionable and drive both views together.
 */
#pragma warning disable 219

using UnityEngine;


namespace Battle
{
    public class UnitActionRightController : MonoBehaviour
    {
        private UnitActionRightViewCotroller m_ActionRight;

        private UnitActionOverClockEffectController m_OverClockEffect;

        private Unit m_Unit;


        private static readonly string ObjPath_ActionRight = "ActionRight";

        private static readonly string ObjPath_OverClock = "OverClock";
        
        /// <summary>
        /// False until Activate is called; only Activate and Deactivate change it.
        /// </summary>
        public bool Actionable
        {
            get;
            private set;
        }
        
        void Awake()
        {
            m_ActionRight = transform.FindChild(ObjPath_ActionRight).GetComponent<UnitActionRightViewCotroller>();
            m_OverClockEffect = transform.FindChild(ObjPath_OverClock).GetComponent<UnitActionOverClockEffectController>();
            m_Unit = GetComponentInParent<Unit>();
        }

        public void InitColor(Alralin.Modules.StaticData.Types.CardColor elem)
        {
            m_ActionRight.Init(elem);
            m_OverClockEffect.Init(elem);
        }

        public void Activate()
        {
            Actionable = true;
            m_ActionRight.View();
            // Reads the unit's overclock state only at the moment of activation.
            m_OverClockEffect.View(m_Unit.Info.IsOverClock);
        }

        public void Deactivate()
        {
            Actionable = false;
            m_ActionRight.Hide();
            // Hide on the overclock effect only stops emission; the effect object stays attached
            // until View or Init removes it.
            m_OverClockEffect.Hide();
        }

        public void HideOverClockEffect()
        {
            if (m_OverClockEffect != null)
            {
                m_OverClockEffect.Hide();
            }
        }
    }
}
