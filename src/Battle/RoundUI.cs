/*
 * Shows the round number and tints every Image directly under the Digits child. Round 10 is red,
 * and any other round takes one of two colours depending on whether the battle's current Turn is
 * First. Start sets round 1.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Battle
{
    public class RoundUI : MonoBehaviour
    {
        private General.SimpleNumberViewer m_Number = null;
        private System.Collections.Generic.List<Image> m_Objects = new System.Collections.Generic.List<Image>();
        private void Awake()
        {
            Transform parent = transform.FindChild("Digits");

            // A child without an Image is skipped, so it is not coloured.
            foreach (Transform child in parent)
            {
                Image image = child.GetComponent<Image>();
                if (image == null)
                {
                    Debug.Log(child.name + "にImageがない");
                    continue;
                }

                m_Objects.Add(image);
            }

            m_Number = GetComponent<General.SimpleNumberViewer>();
        }

        void Start()
        {
            SetRound(1);
        }

        public void SetRound(int value)
        {
            m_Number.OnValueChange(value);

            Color color;
            // Only exactly 10 is red. Every other value uses the turn colour, read from
            // BattleContext at the time of the call.
            if (value == 10)
            {
                color = Color.red;
            }
            else
            {
                color = SingletonMonoBehaviour<BattleContext>.Instance.Progress.Turn == Turn.First ? new Color(0.36f, 0.64f, 1.0f) : new Color(1.0f, 0.64f, 0.36f);
            }
            // Images are gathered once in Awake, so children added later are not tinted.
            for (int i = 0, num = m_Objects.Count; i < num; ++i)
            {
                m_Objects[i].color = color;
            }
        }
    }
}
