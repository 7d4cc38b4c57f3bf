/*
 * Displays the number from the native library's GetValue on start. ApplyHash replaces it with the
 * native hash of the input field's text, encoded as UTF-8.
 */
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class HashTest : MonoBehaviour
{
    private InputField m_inputField = null;
    private Text m_text = null;

    private void Start()
    {
        // Takes the first active InputField found in the scene; if there is none, ApplyHash does
        // nothing.
        m_inputField = FindObjectOfType<InputField>();
        m_text = this.GetComponent<Text>();

        if (m_text != null)
        {
            m_text.text = GetValue().ToString();
        }
    }

    public void ApplyHash()
    {
        if (m_inputField != null && m_text != null)
        {
            byte[] newValue = Encoding.UTF8.GetBytes(m_inputField.text);
            // The length passed is the byte count, not the character count; for example, "héllo"
            // has 5 characters and 6 UTF-8 bytes, so 6 is passed.
            m_text.text = make_hash(newValue, (uint)newValue.Length).ToString();
        }
    }
    
    [DllImport("cojp")]
    private static extern uint make_hash(byte[] value, uint len);

    [DllImport("cojp")]
    private static extern int GetValue();
}
