/*
 * Debug control that starts a float at DeckEditDefine.DISTANCE_DETECT_DRAG and raises it by 20 on
 * each button press, wrapping back to 20 once it passes 300, showing the value in a label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DeckEdit;
using Object = UnityEngine.Object;

public class Debug_LongTap : MonoBehaviour
{
    [SerializeField]
    private Button m_Button;

    [SerializeField]
    private Text m_Text;
    public float Value
    {
        get;
        set;
    }

    // Use this for initialization
    void Start ()
    {
        Value = DeckEditDefine.DISTANCE_DETECT_DRAG;
        m_Text.text = "Val : " + Value;

        m_Button.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    Value += 20;
                    // The check is strictly greater, so 300 is kept and the next press gives 320,
                    // which wraps to 20.
                    if(Value > 300)
                    {
                        Value = 20;
                    }
                    m_Text.text = "Val : " + Value;
                }).AddTo(this);
    }
}
