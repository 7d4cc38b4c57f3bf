/*
 * Shows a floating popup over a unit that reports a BP or level change. The popup has a shared
 * title image, plus a digit display and an effect object for each of five window kinds. Init runs
 * lazily: it looks up the child objects and builds one WindowInfo per kind, and all of them use
 * the same title Image. SetWindow nudges the popup by a spread offset, hides every window, and
 * starts View on a separate host; View waits viewCount × 0.1 s, then activates the object and
 * fills in the chosen window. m_IsActive stays true from SetWindow until HideWindow or AnimEnd,
 * and IsEnd exposes it so a pool can tell when the popup is free.
 */
using General;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Battle
{
    public class BpInfoController : MonoBehaviour
    {

        Image m_InfoTitle;
        /// <summary>
        /// Holds one entry per EWindowType except Num. Only Init fills it, so a lookup before Init
        /// finds nothing.
        /// </summary>
        Dictionary<EWindowType, WindowInfo> m_Windows = new Dictionary<EWindowType, WindowInfo>();

        /// <summary>
        /// Offsets added to the popup position, picked by viewCount modulo the table length of 10,
        /// so popups shown together for one unit fan out instead of stacking. For example,
        /// viewCount 12 uses index 2, which is (-0.25, 0.43, 0.07). The z part falls by 0.01 per
        /// index.
        /// </summary>
        static readonly Vector3[] m_SubPosition =
        {
            new Vector3( 0.0f,  0.0f, 0.09f),
            new Vector3( 0.5f,  0.0f, 0.08f),
            new Vector3(-0.25f, 0.43f, 0.07f),
            new Vector3(-0.25f,-0.43f, 0.06f),
            new Vector3( 0.38f, 0.32f, 0.05f),
            new Vector3(-0.465f, 0.17f, 0.04f),
            new Vector3( 0.085f,-0.49f, 0.03f),
            new Vector3( 0.085f, 0.49f, 0.02f),
            new Vector3(-0.465f,-0.17f, 0.01f),
            new Vector3( 0.38f,-0.32f, 0.0f),
        };



        static readonly string ObjPath_Image = "BPtx";
        static readonly string ObjPath_BpDown = "digit_BPDown";
        static readonly string ObjPath_BpUp = "digit_BPUp";
        static readonly string ObjPath_Lv = "unitLV";

        static readonly string ObjPath_EffBpDown = "effect_BPDown";
        static readonly string ObjPath_EffBpUp = "effect_BPUp";
        static readonly string ObjPath_EffLvDown = "effect_LvDown";
        static readonly string ObjPath_EffLvUp = "effect_LvUp";

        /// <summary>
        /// True from SetWindow until HideWindow or AnimEnd, including while View is still waiting.
        /// IsEnd reports its inverse.
        /// </summary>
        private bool m_IsActive;
        private bool m_IsInit;

        public enum EWindowType
        {
            BpDown,
            BpUp,
            ClockDown,
            ClockUp,
            OverClock,
            /// <summary>
            /// Count sentinel. Init creates no window for it, so passing it to SetWindow makes the
            /// dictionary lookup in View throw KeyNotFoundException.
            /// </summary>
            Num
        }

        /// <summary>
        /// Runs on the first SetWindow rather than in Awake. Clearing first keeps Add from throwing
        /// on a duplicate key if Init runs again. The three level kinds share the unitLV object,
        /// and ClockUp and OverClock also share the level-up effect, so hiding one hides them all;
        /// each Set turns its own objects back on. The window constructors look up sprites, so
        /// AtlasSpritesManager must be usable by then. Init ends by deactivating the object, and
        /// View undoes that.
        /// </summary>
        void Init()
        {
            m_InfoTitle = transform.FindChild(ObjPath_Image).SafeGetComponent<Image>();
            m_Windows.Clear();
            m_Windows.Add(EWindowType.BpDown, new WindowBpDown(transform.FindChild(ObjPath_BpDown).gameObject, m_InfoTitle, transform.FindChild(ObjPath_EffBpDown).gameObject));
            m_Windows.Add(EWindowType.BpUp, new WindowBpUp(transform.FindChild(ObjPath_BpUp).gameObject, m_InfoTitle, transform.FindChild(ObjPath_EffBpUp).gameObject));
            m_Windows.Add(EWindowType.ClockDown, new WindowClockDown(transform.FindChild(ObjPath_Lv).gameObject, m_InfoTitle, transform.FindChild(ObjPath_EffLvDown).gameObject));
            m_Windows.Add(EWindowType.ClockUp, new WindowClockUp(transform.FindChild(ObjPath_Lv).gameObject, m_InfoTitle, transform.FindChild(ObjPath_EffLvUp).gameObject));
            m_Windows.Add(EWindowType.OverClock, new WindowOverClock(transform.FindChild(ObjPath_Lv).gameObject, m_InfoTitle, transform.FindChild(ObjPath_EffLvUp).gameObject));
            gameObject.SetActive(false);

            m_IsInit = true;
        }

        public void SetWindow(EWindowType type, int value, int viewCount)
        {
            if (!m_IsInit)
            {
                Init();
            }
            m_IsActive = true;
            // The offset is added with += to whatever position the caller set just before, so the
            // caller must set the base position first. Repeated calls without resetting the
            // position would pile up offsets.
            transform.position += m_SubPosition[viewCount % m_SubPosition.Length];
            // Clears any window left visible from an earlier use before the delayed View shows the
            // new one.
            Hide();
            // The coroutine runs on the battle manager's BattleDirectionController because this
            // object is inactive after Init or HideWindow, and Unity cannot start a coroutine on
            // an inactive GameObject. Deactivating this object therefore does not stop the wait.
            BattleObjects.Get<BattleDirectionController>(EObject.BattleManager).StartCoroutine(View(type, value, viewCount));
        }

        /// <summary>
        /// Waits waitFrame steps of 0.1 s each, then shows the object and the requested window. For
        /// example, waitFrame 3 shows it after about 0.3 s. With 0 or a negative value there is no
        /// yield before the display code, so it shows inside the StartCoroutine call.
        /// </summary>
        System.Collections.IEnumerator View(EWindowType type, int value, int waitFrame)
        {
            int count = waitFrame;
            while (count > 0)
            {
                count--;
                yield return new WaitForSeconds(0.1f);
            }
            gameObject.SetActive(true);
            m_Windows[type].Set(value);
            yield break;
        }

        /// <summary>
        /// Marks the popup free for reuse, hides every window and deactivates the object.
        /// </summary>
        public void HideWindow()
        {
            m_IsActive = false;
            Hide();
            gameObject.SetActive(false);
        }

        private void Hide()
        {
            foreach (var window in m_Windows)
            {
                window.Value.Hide();
            }
        }

        public bool IsEnd()
        {
            return !m_IsActive;
        }

        /// <summary>
        /// Has the same effect as HideWindow, which also clears m_IsActive.
        /// </summary>
        public void AnimEnd()
        {
            m_IsActive = false;
            HideWindow();
        }

        /// <summary>
        /// Base for the five window kinds. It holds the digit object, its effect, the shared title
        /// Image, this kind's title sprite and the SimpleNumberViewer on the digit object.
        /// Subclasses fill m_TitleSprite and m_Number in their constructors and implement Set.
        /// </summary>
        private abstract class WindowInfo
        {
            protected GameObject m_Obj;
            protected GameObject m_Effect;
            protected Image m_Title;
            protected Sprite m_TitleSprite;
            protected SimpleNumberViewer m_Number;
            public abstract void Set(int value);
            public WindowInfo(GameObject obj, Image title, GameObject effect)
            {
                m_Obj = obj;
                m_Title = title;
                m_Effect = effect;
            }

            /// <summary>
            /// Hides only this window's objects. The shared title Image keeps its sprite until the
            /// next Set overwrites it.
            /// </summary>
            public void Hide()
            {
                m_Obj.SetActive(false);
                m_Effect.SetActive(false);
            }
        }


        /// <summary>
        /// Every subclass has the same body and differs only in the EWindowType passed to
        /// GetBpWindow.
        /// </summary>
        private class WindowBpDown : WindowInfo
        {
            public WindowBpDown(GameObject obj, Image title, GameObject effect) : base(obj, title,effect)
            {
                m_TitleSprite = AtlasSpritesManager.Instance.GetBpWindow(EWindowType.BpDown);
                m_Number = m_Obj.SafeGetComponent<SimpleNumberViewer>();
            }

            /// <summary>
            /// Shows the digits and effect, puts this kind's sprite on the shared title, and hands
            /// value to the number viewer.
            /// </summary>
            public override void Set(int value)
            {
                m_Obj.SetActive(true);
                m_Effect.SetActive(true);
                m_Title.sprite = m_TitleSprite;
                m_Number.OnValueChange(value);
            }
        }

        private class WindowBpUp : WindowInfo
        {
            public WindowBpUp(GameObject obj, Image title, GameObject effect) : base(obj, title,effect)
            {
                m_TitleSprite = AtlasSpritesManager.Instance.GetBpWindow(EWindowType.BpUp);
                m_Number = m_Obj.SafeGetComponent<SimpleNumberViewer>();
            }
            public override void Set(int value)
            {
                m_Obj.SetActive(true);
                m_Effect.SetActive(true);
                m_Title.sprite = m_TitleSprite;
                m_Number.OnValueChange(value);
            }
        }

        private class WindowClockDown : WindowInfo
        {
            public WindowClockDown(GameObject obj, Image title, GameObject effect) : base(obj, title,effect)
            {
                m_TitleSprite = AtlasSpritesManager.Instance.GetBpWindow(EWindowType.ClockDown);
                m_Number = m_Obj.SafeGetComponent<SimpleNumberViewer>();
            }
            public override void Set(int value)
            {
                m_Obj.SetActive(true);
                m_Effect.SetActive(true);
                m_Title.sprite = m_TitleSprite;
                m_Number.OnValueChange(value);
            }
        }

        private class WindowClockUp : WindowInfo
        {
            public WindowClockUp(GameObject obj, Image title, GameObject effect) : base(obj, title,effect)
            {
                m_TitleSprite = AtlasSpritesManager.Instance.GetBpWindow(EWindowType.ClockUp);
                m_Number = m_Obj.SafeGetComponent<SimpleNumberViewer>();
            }
            public override void Set(int value)
            {
                m_Obj.SetActive(true);
                m_Effect.SetActive(true);
                m_Title.sprite = m_TitleSprite;
                m_Number.OnValueChange(value);
            }
        }

        private class WindowOverClock : WindowInfo
        {
            public WindowOverClock(GameObject obj, Image title, GameObject effect) : base(obj, title, effect)
            {
                m_TitleSprite = AtlasSpritesManager.Instance.GetBpWindow(EWindowType.OverClock);
                m_Number = m_Obj.SafeGetComponent<SimpleNumberViewer>();
            }
            public override void Set(int value)
            {
                m_Obj.SetActive(true);
                m_Effect.SetActive(true);
                m_Title.sprite = m_TitleSprite;
                m_Number.OnValueChange(value);
            }
        }
    }
}
