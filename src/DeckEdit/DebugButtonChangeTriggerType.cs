/*
 * Holds a debug integer in a static class and gives a button that cycles it through 0 to 5,
 * showing the current value in a label. Because the value is static, every instance of the button
 * reads and changes the same number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DeckEdit;
using Object = UnityEngine.Object;

namespace DeckEdit
{
    public static class DebugEditRootParam
    {
        public static int Type
        {
            get;
            set;
        }
    }

    public class DebugButtonChangeTriggerType : MonoBehaviour
    {
        public Button m_Button;
        public Text m_Text;
        // Use this for initialization
        void Start()
        {
            m_Text.text = string.Format("Type {0}",DebugEditRootParam.Type.ToString());

            m_Button.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    DebugEditRootParam.Type++;
                    // Increment first, then wrap: 5 becomes 6, which exceeds 5 and resets to 0.
                    DebugEditRootParam.Type = DebugEditRootParam.Type > 5 ? 0 : DebugEditRootParam.Type;
                    m_Text.text = string.Format("Type {0}", DebugEditRootParam.Type.ToString());
                }).AddTo(this);
        }
    }
}
