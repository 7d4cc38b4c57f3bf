/*
 * Shows the device battery level and charging state in a panel that animates in and out. Init runs
 * from Awake or the first Open; it caches the Animator and gauge parts and, on Android only,
 * creates the Java bridge object. While the object is active, Update re-reads the battery every
 * 16th frame through native calls and passes the level and state to BatteryStatus, which sets the
 * gauge, charge icon and colour. Close plays the out clip, and Update deactivates the object once
 * the clip has ended. Other platforms keep the Init defaults of full and unplugged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace Battle
{
    public class SubInfoSystemStatus : MonoBehaviour
    {
        Animator m_Anim;
        BatteryStatus m_Battery;
        AndroidJavaObject m_AndroidJavaObject;
        static readonly int AnimHash_In = Animator.StringToHash("SystemStatus_In");
        static readonly int AnimHash_Out = Animator.StringToHash("SystemStatus_Out");

        static readonly string ObjPath_Charge = "Charge";
        static readonly string ObjPath_BatteryGauge = "BatteryGauge";
        static readonly string ObjPath_BatteryImageBase = ObjPath_BatteryGauge + "/battery_0";
        static readonly string ObjPath_BatteryImageFill = ObjPath_BatteryGauge + "/Fill Area/Fill";

        /// <summary>
        /// Update polls when the frame counter exceeds this value, that is, on every 16th frame.
        /// </summary>
        static readonly int UpdateFrameInterval = 15;

        static readonly int BatteryMax = 100;
        static readonly string AndroidObject = "battery.kdms.rd1.dorbetor.com.lib.TelephoneStatus";
        static readonly string AndroidBatteryState = "BatteryState";
        static readonly string AndroidBatteryLevel = "BatteryLevel";

        float m_BatteryLevel;
        BatteryState m_BatteryState;

        /// <summary>
        /// Open while shown, Close while the out clip plays, then Wait once Update has deactivated
        /// the object.
        /// </summary>
        State m_State;
        int m_FrameCount;

        /// <summary>
        /// Lets Open initialize before Awake. Awake does not run while the object is inactive, so
        /// Open calls Init first; activation then runs Awake, which finds the flag set and skips
        /// Init.
        /// </summary>
        bool m_IsInit;


        private enum State
        {
            Wait,
            Open,
            Close
        }

        /// <summary>
        /// These numbers differ from the native codes; ConvertBatteryState maps between them.
        /// </summary>
        private enum BatteryState
        {
            Full = 0,
            Charge = 1,
            Unplugged = 2,
            Unknown = 3,
        }

        void Awake()
        {
            if (!m_IsInit)
            {
                Init();
            }
        }

        void Update()
        {
            m_FrameCount++;

            if (m_FrameCount > UpdateFrameInterval)
            {
                StateUpdate();
                m_FrameCount = 0;
            }

            // Deactivation waits for the out clip on layer 0 to end. Once the object is inactive,
            // Update stops running until the next Open.
            if (m_State == State.Close && m_Anim.IsAnimationEnd(0))
            {
                SetActive(false);
                m_State = State.Wait;
            }
        }

        public void Open()
        {
            if (!m_IsInit)
            {
                Init();
            }
            // Activates the object before playing the in clip. StateUpdate then refreshes the
            // gauge at once rather than after up to 16 frames.
            SetActive(true);
            m_Anim.Play(AnimHash_In);
            m_State = State.Open;
            StateUpdate();
        }

        public void Close()
        {
            if (!m_IsInit)
            {
                // There is nothing to close before the first Init.
                return;
            }
            m_Anim.Play(AnimHash_Out);
            m_State = State.Close;
        }

        void Init()
        {
            m_IsInit = true;
            m_Anim = GetComponent<Animator>();
            m_Battery = new BatteryStatus(transform.FindChild(ObjPath_Charge).gameObject, transform.FindChild(ObjPath_BatteryGauge).GetComponent<Slider>(),
                new List<Image>() {
                    transform.FindChild(ObjPath_BatteryImageBase).GetComponent<Image>(),
                    transform.FindChild(ObjPath_BatteryImageFill).GetComponent<Image>()
                    });
            m_State = State.Wait;
            m_FrameCount = 0;

            // Defaults kept on platforms without a native reader: BatteryStatus shows a full,
            // green gauge with no charge icon.
            m_BatteryLevel = 1.0f;
            m_BatteryState = BatteryState.Unplugged;

            if (Application.platform == RuntimePlatform.Android)
            {
                // Created only on Android; SetAndroidState skips polling while it is null.
                m_AndroidJavaObject = new AndroidJavaObject(AndroidObject);
            }

            StateUpdate();
        }

        void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        void StateUpdate()
        {
            // Only Android and iOS read the device; other platforms keep the last values, and
            // ViewUpdate redraws them either way.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    SetAndroidState();
                    break;
                case RuntimePlatform.IPhonePlayer:
                    SetIOSState();
                    break;
                default:
                    break;
            }

            ViewUpdate();
        }

        private void SetAndroidState()
        {
            if (m_AndroidJavaObject != null)
            {
                int batteryLevel = m_AndroidJavaObject.CallStatic<int>(AndroidBatteryLevel);
                // The native level is divided by BatteryMax; for example, 45 becomes 0.45.
                m_BatteryLevel = ((float)batteryLevel / BatteryMax);
                int batteryStateValue = m_AndroidJavaObject.CallStatic<int>(AndroidBatteryState);
                m_BatteryState = ConvertBatteryState(batteryStateValue);
            }
        }

        /// <summary>
        /// "__Internal" binds to functions linked into the iOS player itself.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "BatteryLevelNative")]
        private static extern float BatteryLevelNative();

        [DllImport("__Internal", EntryPoint = "BatteryStateNative")]
        private static extern int BatteryStateNative();

        private void SetIOSState()
        {
            // The iOS level is used as is, without the division applied on Android.
            m_BatteryLevel = BatteryLevelNative();
            int batteryStateValue = BatteryStateNative();
            m_BatteryState = ConvertBatteryState(batteryStateValue);
        }

        private BatteryState ConvertBatteryState(int value)
        {
            // Native codes 0, 1 and 2 map to Unplugged, Charge and Full; any other code becomes
            // Unknown.
            switch (value)
            {
                case 0:
                    return BatteryState.Unplugged;
                case 1:
                    return BatteryState.Charge;
                case 2:
                    return BatteryState.Full;
                default:
                    return BatteryState.Unknown;
            }
        }

        void ViewUpdate()
        {
            m_Battery.Update(m_BatteryState, m_BatteryLevel);
        }

        private class BatteryStatus
        {
            GameObject m_ChargeImage;
            Slider m_BatterySlider;
            List<Image> m_BatteryImages = new List<Image>();

            static readonly float BatteryLow = 0.2f;
            static readonly Color BaseColor = new Color(0.274f, 0.667f, 0.258f);
            static readonly Color LowColor = new Color(1.0f, 0.274f, 0.274f);

            public BatteryStatus(GameObject charge, Slider slider, List<Image> colorImages)
            {
                m_ChargeImage = charge;
                m_BatterySlider = slider;
                foreach (var image in colorImages)
                {
                    m_BatteryImages.Add(image);
                }
            }

            /// <summary>
            /// The charge icon shows only for Charge. Both images turn red only when unplugged and
            /// below 0.2. For example, 0.15 unplugged is red, 0.15 charging or Unknown stays green,
            /// and exactly 0.2 unplugged stays green.
            /// </summary>
            public void Update(BatteryState state, float batteryLevel)
            {
                m_ChargeImage.SetActive(state == BatteryState.Charge);

                m_BatterySlider.value = batteryLevel;
                if (state == BatteryState.Unplugged && batteryLevel < BatteryLow)
                {
                    m_BatteryImages.ForEach(imgae =>
                    {
                        imgae.color = LowColor;
                    });
                }
                else
                {
                    m_BatteryImages.ForEach(imgae =>
                    {
                        imgae.color = BaseColor;
                    });
                }
            }
        }

        /// <summary>
        /// Shows a signal level through a number viewer. Values are clamped to 0–4, so 7 shows 4,
        /// and 0 or below hides the viewer.
        /// </summary>
        private class SignalStrength
        {
            General.SimpleNumberViewer m_Ctrl;
            static readonly int SignalStrengthMax = 4;

            public SignalStrength(General.SimpleNumberViewer ctrl)
            {
                m_Ctrl = ctrl;
            }

            public void Update(int value)
            {
                int level = Mathf.Clamp(value, 0, SignalStrengthMax);
                m_Ctrl.gameObject.SetActive(level > 0);
                if (level > 0)
                {
                    m_Ctrl.OnValueChange(level);
                }
            }
        }

        /// <summary>
        /// Java-side proxy: calls to the interface's onSignalChange arrive here by method name and
        /// are forwarded to the callback, so the C# method name must match the Java one.
        /// </summary>
        private class PhoneStateListener : AndroidJavaProxy
        {
            private UnityEngine.Events.UnityAction<int> m_CallBack;

            public PhoneStateListener(UnityEngine.Events.UnityAction<int> callBack)
                : base("battery.kdms.rd1.dorbetor.com.lib.IPhoneStateListenerEx")
            {
                m_CallBack = callBack;
            }

            public void onSignalChange(int level)
            {
                m_CallBack(level);
            }
        }
    }
}
