/*
 * Shows the result banner for how a battle ended: OnStart picks a resource for the ResultType,
 * loads it asynchronously, adds it as a child and activates this object. Update then polls the
 * loaded animator and latches IsEnd when it finishes, and OnEnd hides the object.
 */
using UnityEngine;
using UniRx;
using DG.Tweening;

namespace Battle
{
    public class ResultSetupUIController : MonoBehaviour
    {
        private Animator m_Anim;
        private bool m_IsEnd;

        public void OnStart( ResultType state )
        {
            m_IsEnd = false;

            // Unlisted result types fall back to the KO banner.
            BattleResource.ERes erces = BattleResource.ERes.UI_ResultKO;

            switch (state)
            {
                case ResultType.KO:
                    {
                        erces = BattleResource.ERes.UI_ResultKO;
                    }
                    break;
                case ResultType.DoubleKO:
                    {
                        erces = BattleResource.ERes.UI_ResultDoubleKO;
                    }
                    break;
                case ResultType.RoundLimit:
                    {
                        erces = BattleResource.ERes.UI_ResultRoundLimit;
                    }
                    break;
                case ResultType.Surrender:
                    {
                        erces = BattleResource.ERes.UI_ResultSurrender;
                    }
                    break;
                    // Surrenderと同じ
                case ResultType.DisConnection:
                    {
                        erces = BattleResource.ERes.UI_ResultSurrender;
                    }
                    break;
                default: break;
            }
            ResourceManager<BattleResource.ERes, GameObject>.GetLoad(erces)
            .Subscribe(
               res =>
               {
                   // 自身の子としてインスタンス化する.
                   var obj = UnityEx.CreateAddChild(gameObject, res);
                   gameObject.SetActive(true);
                   // m_Anim stays null until loading completes, so IsEnd reports false until then.
                   m_Anim = obj.SafeGetComponent<Animator>();
               })
            .AddTo(this);
        }

        void Update()
        {
            if (m_Anim != null && m_IsEnd == false)
            {
                if (m_Anim.IsAnimationEnd())
                {
                    // Once set, IsEnd stays true; only OnStart clears it.
                    m_IsEnd = true;
                }
            }
        }

        public bool IsEnd()
        {
            return m_IsEnd;
        }

        public void OnEnd()
        {
            // Only deactivates; the loaded child is kept.
            gameObject.SetActive(false);
        }
    }
}
