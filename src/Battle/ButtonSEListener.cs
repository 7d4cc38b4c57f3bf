/*
 * Plays battle sound effects for UI pointer input. A press plays the touch cue and a completed
 * click plays the decide cue. Both cues can be set per instance in the Inspector and are played
 * through the SEManager singleton keyed by BattleSEManager.CueId.
 */
using Battle;
using General;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle
{
public class ButtonSEListener : MonoBehaviour, IPointerDownHandler ,IPointerClickHandler
{
    [SerializeField]
    private BattleSEManager.CueId m_cueIdTouch = BattleSEManager.CueId.kTouch;
    [SerializeField]
    private BattleSEManager.CueId m_cueIdDecide = BattleSEManager.CueId.kDecide;

    public void OnPointerDown(PointerEventData eventData)
    {
        SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(m_cueIdTouch, null);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(m_cueIdDecide, null);
    }

}
}
