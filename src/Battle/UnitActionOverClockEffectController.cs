/*
 * Shows an overclock particle effect, coloured by the unit's card colour, at this transform while
 * the unit is overclocked. Set gets the effect from BattleEffectManager, parented to this
 * transform. Remove hides it, turns emission back on and hands it back with PutAway. View creates
 * or removes the effect to match the flag it is given, and Hide only stops emission, so the effect
 * object stays held.
 */
#pragma warning disable 219

using UnityEngine;

namespace Battle
{
    public class UnitActionOverClockEffectController : MonoBehaviour
    {
        private Alralin.Modules.StaticData.Types.CardColor m_Color;

        private Transform m_Effect;

        public bool IsEffect { get { return m_Effect != null; } }

        public void Init(Alralin.Modules.StaticData.Types.CardColor elem)
        {
            m_Color = elem;
            // Returns any effect held from an earlier colour, so the next View creates one in the
            // new colour.
            Remove();
        }
        
        void Set()
        {
            GameObject effect = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffectWithElem(BattleEffectManager.EffectElem.OverClock, m_Color, transform.position, transform);
            m_Effect = effect.transform;
        }

        void Remove()
        {
            if (IsEffect)
            {
                m_Effect.gameObject.SetActive(false);
                // Emission may have been stopped by Hide, so it is turned back on before the
                // effect is handed back.
                var emission = m_Effect.GetChild(0).GetComponent<ParticleSystem>().emission;
                emission.enabled = true;
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PutAway(m_Effect);
                m_Effect = null;
            }
        }

        public void View(bool isOverclock)
        {
            if (isOverclock && !IsEffect)
            {
                Set();
            }

            if (!isOverclock && IsEffect)
            {
                Remove();
            }

            // Restarts emission after an earlier Hide. The code expects the first child of the
            // effect to carry the ParticleSystem.
            if(IsEffect)
            {
                var emission = m_Effect.GetChild(0).GetComponent<ParticleSystem>().emission;
                emission.enabled = true;
            }
        }

        public void Hide()
        {
            if (IsEffect)
            {
                var emission = m_Effect.GetChild(0).GetComponent<ParticleSystem>().emission;
                emission.enabled = false;
            }
        }
    }
}
