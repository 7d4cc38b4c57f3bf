/*
 * Shows or hides one life-point marker, playing a damage effect when it turns off and a cure
 * effect when it turns on, placed under the middle battle layer at the marker's position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class LPObject : MonoBehaviour
    {

        public void SetActive(bool isActive)
        {
            // Acts only on a real change of state, so repeated calls with the same value play no
            // effect.
            if (isActive != gameObject.activeSelf)
            {
                if (isActive == false)
                {
                    SingletonMonoBehaviour<UIEffectManager>.Instance.SetLpDamageEffect(BattleObjects.Get(EObject.LayerMiddle), transform.position);
                }
                else
                {
                    SingletonMonoBehaviour<UIEffectManager>.Instance.SetLpCureEffect(BattleObjects.Get(EObject.LayerMiddle), transform.position);
                }
                gameObject.SetActive(isActive);
            }
        }
    }
}
