/*
 * Runs the target-selection overlay. Open marks the candidate units, places one button over each
 * and starts the timer. Each click records the candidate's position in the list given to Open, and
 * reaching the required count, or the timer running out, calls OnEntry. OnEntry pads missing picks
 * with -1 and passes the picks and the remaining time in hundredths to the caller's callback. Hide
 * then resets every button and target effect. Buttons are looked up lazily by Init on first use
 * through Open, the Timer property or TutorialButtonEnable, and the tutorial methods show single
 * buttons without the timer or prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Battle
{
    /// <summary>
    /// ターゲット選択画面
    /// </summary>
    public class SelectTargetController : MonoBehaviour
    {
        private UnityEngine.UI.Text m_Text;
        private TimeController m_Timer;

        private GameObject m_Objects;

        /// <summary>
        /// Receives the picked indices and the remaining time; replaced by each Open.
        /// </summary>
        private UnityEngine.Events.UnityAction<List<int> , int> onEntryCallBack;

        /// <summary>
        /// Picks required, the smaller of the candidate count and selectMax.
        /// </summary>
        private int m_SelectNum;
        private int m_ListUpNum;

        // 終了判定用
        private bool m_IsInit;
        /// <summary>
        /// Mirrors the object's active state through SetActive and gates the timeout check in
        /// Update.
        /// </summary>
        private bool m_IsActive;

        /// <summary>
        /// Five buttons per side, in ObjPath_Targets order; an index into these lists is a field
        /// slot.
        /// </summary>
        private List<GameObject> m_SelfTargets = new List<GameObject>();
        private List<GameObject> m_OpponentTargets = new List<GameObject>();

        // 選択可能ユニットリスト
        private List<GameObject> m_ListUpUnit = new List<GameObject>();

        /// <summary>
        /// Picks as indices into m_ListUpUnit, whose order matches the units given to Open; -1
        /// marks a pick that was not made.
        /// </summary>
        private List<int> m_SelectUnits = new List<int>();

        // パス名
        private static readonly string ObjPath_Objects = "Objects";
        private static readonly string ObjPath_Time = "Objects/Time";
        private static readonly string ObjPath_Text = "Objects/Board/Text";

        private static readonly string ObjPath_SelfTargetRoot = "TargetRoot/Self/";
        private static readonly string ObjPath_OpponentTargetRoot = "TargetRoot/Opponent/";
        /// <summary>
        /// Five slots per side, so slot indices from the field must be 0 to 4.
        /// </summary>
        private static readonly string[] ObjPath_Targets = new string[] { "Target_01", "Target_02", "Target_03", "Target_04", "Target_05" };

        // 表示テキスト
        private static readonly string Text_Single = "ターゲットを選択してください";
        private static readonly string Text_Multi = "ターゲットを{0}体選択してください";

        public TimeController Timer
        {
            get
            {
                // Lazy so callers can reach the timer before the first Open.
                if( m_IsInit == false )
                {
                    Init();
                }

                return m_Timer;
            }
        }

        private void Init()
        {
            m_IsInit = true;

            m_Objects = transform.FindChild(ObjPath_Objects).gameObject;

            m_Timer = transform.FindChild(ObjPath_Time).GetComponent<TimeController>();
            m_Text = transform.FindChild(ObjPath_Text).GetComponent<Text>();
            
            // The limit of 10 is set once here; Open only resets and restarts the timer.
            m_Timer.SetLimitTime(10);

            // 自分のターゲットボタンを格納
            for (int i = 0; i < ObjPath_Targets.Length; ++i )
            {
                string path = ObjPath_SelfTargetRoot + ObjPath_Targets[i];

                GameObject targetObject = transform.FindChild(path).gameObject;

                // targetObject is declared inside the loop, so each listener captures its own
                // button.
                targetObject.transform.GetComponent<Button>().onClick.AddListener( () => { OnSelect( targetObject ); } );

                m_SelfTargets.Add(targetObject);
            }

            // 相手ターゲットボタンを格納
            for (int i = 0; i < ObjPath_Targets.Length; ++i)
            {
                string path = ObjPath_OpponentTargetRoot + ObjPath_Targets[i];

                GameObject targetObject = transform.FindChild(path).gameObject;

                targetObject.transform.GetComponent<Button>().onClick.AddListener(() => { OnSelect(targetObject); });

                m_OpponentTargets.Add(targetObject);
            }
        }

        private void Update()
        {
            // タイマーが終了したら強制的に入力終了.
            if (m_IsActive == true)
            {
                // OnEntry ends in Hide, which clears m_IsActive, so a timeout fires the callback
                // once.
                if (m_Timer.IsEnd() == true)
                    {
                        OnEntry();
                    }
            }
        }

        /// <summary>
        /// ターゲット(一覧の中からセットする)選択時に開く
        /// </summary>
        public void Open(List<Battle.Server.ServerUnitInfo> units, int selectNum , int selectMax,  UnityEngine.Events.UnityAction<List<int> , int> entryCallBack )
        {
            SetActive(true);

            if (m_IsInit == false)
            {
                Init();
            }

            m_Objects.SetActive(true);

            m_ListUpNum = units.Count;
            m_SelectUnits.Clear();

            SetTarget(units);
            // The prompt shows selectMax as given, with the singular text when it is 1.
            SetText(selectMax);

            //指定キャラクターが選択候補よりも多い場合は低いほうに合わせる
            if (m_ListUpNum < selectMax)
            {
                // Example: three requested from two candidates requires two picks, so a full
                // selection stays possible.
                m_SelectNum = m_ListUpNum;
            } 
            else
            {
                m_SelectNum = selectMax;
            }

            onEntryCallBack = entryCallBack;
            // Reset on every Open, but started only when the function lock allows timers.
            m_Timer.OnReset();

            if (SingletonMonoBehaviour<FunctionLockController>.Instance.Timer)
            {
                m_Timer.OnStart();
            }
        }

        /// <summary>
        /// 選択終了
        /// </summary>
        public void Hide()
        {
            // Every button on both sides is hidden and made clickable and white again, undoing the
            // grey-out from OnSelect, so the next Open starts clean.
            m_Timer.OnStop();

            // 見える状態のものを見えなくする
            foreach (var targetObj in m_SelfTargets)
            {
                targetObj.SetActive(false);
                targetObj.GetComponent<Image>().raycastTarget = true;
                targetObj.GetComponent<Image>().color = Color.white;
            }

            foreach( var targetObj in m_OpponentTargets )
            {
                targetObj.SetActive(false);
                targetObj.GetComponent<Image>().raycastTarget = true;
                targetObj.GetComponent<Image>().color = Color.white;
            }

            // リスト内のカードターゲットのエフェクトも消す
            FieldControllerBase field = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field;
            // Target effects are cleared on all units of both fields, not just the listed ones.
            int unitCount = field.Units.Count;
            for (int i = 0; i < unitCount; ++i)
            {
                field.Units[i].SetTargetEffectActive(false);
            }

            field = SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field;
            unitCount = field.Units.Count;
            for (int i = 0; i < unitCount; ++i)
            {
                field.Units[i].SetTargetEffectActive(false);
            }

            SetActive(false);
        }

        private void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
            m_IsActive = isActive;
        }
        /// <summary>
        /// ターゲットとなりうるキャラクターのリストアップ
        /// </summary>
        private void SetTarget(List<Battle.Server.ServerUnitInfo> units)
        {
            // 値クリア
            m_ListUpUnit.Clear();

            // 自分のターンかどうか
            bool isTurn = SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn == Turn.First;

            // 自分と相手のフィールド
            FieldControllerBase fieldSelf = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(isTurn).Field;
            FieldControllerBase fieldOpponent = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(!isTurn).Field;
            
            for (int i = 0; i < units.Count; ++i)
            {
                Unit dummy = null;
                GameObject obj = null;
                FieldControllerBase field = null;
                List<GameObject> objList = null;

                // A unit whose Turn is First is looked up on the field from GetPlayer(isTurn) and
                // uses the self buttons; any other unit uses the other field and the opponent
                // buttons.
                if (units[i].Turn == Turn.First)
                {
                    field = fieldSelf;
                    objList = m_SelfTargets;
                }
                else
                {
                    field = fieldOpponent;
                    objList = m_OpponentTargets;

                }

                // フィールド情報内のユニットを取得
                dummy = field.GetUnitControllerFromIndex(units[i].Index);
                // ターゲットエフェクトをon
                dummy.SetTargetEffectActive(true);

                // ターゲット選択用画面内のボタンのリストを検索する
                obj = objList[field.GetIndexFromUnitUnit(units[i].Index)];

                // ターゲットボタンをフィールド上のユニットの位置にセット
                obj.transform.position = dummy.UI.transform.position;

                // The button is moved over the unit and shown; its place in m_ListUpUnit is the
                // index reported when it is clicked.
                obj.SetActive(true);

                m_ListUpUnit.Add(obj);
            }
        }

        private void SetText( int num )
        {
            string text = string.Empty;

            // Example: 1 gives the single-target text, 3 fills the multi-target text with 3.
            if( num == 1 )
            {
                text = Text_Single;
            }
            else
            {
                text = string.Format(Text_Multi, num);
            }

            m_Text.text = text;
        }

        /// <summary>
        /// ターゲットを選択した際の処理
        /// </summary>
        private void OnSelect( GameObject obj )
        {
            // A button not listed by the current Open, such as one shown for the tutorial, gives
            // -1 here.
            int index = m_ListUpUnit.IndexOf(obj);

            // 既に選択している場合、選択できない
            if (m_SelectUnits.Contains(index) == true)
            {
                return;
            }

            // 選択数以上の場合、選択できない
            if (m_SelectUnits.Count >= m_SelectNum)
            {
                return;
            }

            m_SelectUnits.Add(index);

            // The pick that completes the count submits at once, so that button is never greyed.
            // Example: with two required, the first click records its index and greys its button,
            // the second submits.
            if (m_SelectUnits.Count >= m_SelectNum)
            {
                OnEntry();
                return;
            }
            
            //選択したカードをグレーアウトさせる
            obj.GetComponent<Image>().raycastTarget = false;
            obj.GetComponent<Image>().color = Color.gray;
        }
        
        /// <summary>
        /// 決定
        /// </summary>
        private void OnEntry()
        {
            //足りない数だけ補完する（実際の座標データは-1）
            if (m_SelectUnits.Count < m_SelectNum)
            {
                // Example: three required and one picked gives [picked, -1, -1].
                for (int i = m_SelectUnits.Count; i < m_SelectNum; ++i)
                {
                    m_SelectUnits.Add(-1);
                }
            }

            int timer = (int)(m_Timer.RemainingSecond * 100);
            // The callback receives this field's list itself, which the next Open clears.
            onEntryCallBack(m_SelectUnits, timer);

            Hide();
        }

        #region//チュートリアル用

        /// <summary>
        /// ターゲット選択用のUIオブジェクトをアクティブにする（ボタンとして機能するのは以下の関数による）
        /// </summary>
        public void TutorialButtonEnable(Unit unit , int listIndex)
        {
            gameObject.SetActive(true);

            if (m_IsInit == false)
            {
                Init();
            }

            // Hides the timer and prompt panel; m_IsActive is not set, so no timeout applies.
            m_Objects.SetActive(false);

            GameObject obj = null;
            List<GameObject> objList = null;

            if (unit.Info.Turn == Turn.First)
            {
                objList = m_SelfTargets;
            }
            else
            {
                objList = m_OpponentTargets;
            }

            obj = objList[listIndex];

            obj.transform.position = unit.UI.transform.position;
            obj.SetActive(true);
        }

        /// <summary>
        /// Uses m_Objects directly, so Init must already have run through Open, the Timer property
        /// or TutorialButtonEnable.
        /// </summary>
        public void TutorialButtonRaycast(bool isSelf, int listIndex , bool isActive = false)
        {
            gameObject.SetActive(true);
            m_Objects.SetActive(false);

            List<GameObject> objList = null;

            if (isSelf)
            {
                objList = m_SelfTargets;
            }
            else
            {
                objList = m_OpponentTargets;
            }

            for (int i = 0; i < objList.Count; ++i)
            {
                // Only the slot at listIndex can be clicked and turned white, and only when
                // isActive is true; every other button on that side is grey and unclickable.
                if (i == listIndex)
                {
                    objList[i].GetComponent<Image>().raycastTarget = isActive;

                    objList[i].GetComponent<Image>().color = isActive == true ? Color.white : Color.gray;
                }
                else
                {
                    objList[i].GetComponent<Image>().raycastTarget = false;

                    objList[i].GetComponent<Image>().color = Color.gray;
                }
            }
        }
        #endregion
    }
}
