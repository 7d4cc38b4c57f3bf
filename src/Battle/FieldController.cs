/*
 * Keeps the units shown on one side of the battle field in step with the field data and lays them
 * out along a row. FieldControllerBase holds the ordered list of Unit objects. ParameterUpdate
 * removes units whose Index is gone from the data, updates those still present and adds new ones.
 * Each add path ends in AlignUnits, which places every unit by its list position, using x offsets
 * from a per-count table that the two subclasses fill in CreateUnitPositions during Awake.
 * SelfFieldController also turns the local player's taps into attack and withdrawal requests to
 * the server, and starts the attack, block, battle and withdrawal animations for units looked up
 * on either field.
 */
using Battle.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Events.Custom;
using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    /// The order of m_Units is the layout order: list position i gets slot i of the row in
    /// CalcUnitPos, so inserting or removing a unit shifts the slots of those after it.
    /// </summary>
    public class FieldControllerBase : MonoBehaviour
    {
        /// <summary>
        /// Supplies the Unit objects used by InstantiateUnitBase; its Parent is the transform
        /// exposed as UnitsTransform.
        /// </summary>
        [SerializeField]
        private UnitInstantiateController m_unitInstantiator;

        /// <summary>
        /// Scene anchor whose y and z are blended with the right anchor by CalcUnitPos; its x is
        /// not used, because x comes from m_UnitPositionsX.
        /// </summary>
        [SerializeField]
        private Transform m_unitPositionLeft;

        /// <summary>
        /// Right-hand anchor for the same blend; only its y and z are read.
        /// </summary>
        [SerializeField]
        private Transform unitPositionRight;

        /// <summary>
        /// Decides which player BattleContext returns in Awake, and so which PlayerController this
        /// field belongs to.
        /// </summary>
        [SerializeField]
        private bool isSelfField;

        /// <summary>
        /// Latest field data; ParameterUpdate reconciles m_Units against its UnitList.
        /// </summary>
        private FieldInfo m_FieldInfo;

        /// <summary>
        /// Row n-1 holds the x positions for n units, one per list position; both subclasses fill
        /// rows for 1 to 5 units, so CalcUnitPos needs a unit count in that range.
        /// </summary>
        protected List<List<float>> m_UnitPositionsX = new List<List<float>>();

        protected List<Unit> m_Units = new List<Unit>();

        #region プロパティ

        // 2体目のUnitを生成する基準座標を設定
        private Vector3 UnitPositionLeft { get { return m_unitPositionLeft.position; } }

        // 10体目のUnitを生成する基準座標を設定
        private Vector3 UnitPositionRight { get { return unitPositionRight.position; } }

        //Unitインスタンスの親となる場所を返す
        protected Transform UnitsTransform { get { return m_unitInstantiator.Parent.transform; } }

        // Unitコントローラーリストを返す
        public List<Unit> Units { get { return m_Units; } }

        // Unit数を返す
        public int UnitCount { get { return Units.Count(); } }

        // 自分のフィールドかどうか
        public bool IsSelfField { get { return isSelfField; } }

        // プレイヤーのコントローラーを返す
        public PlayerController PlayerController { get; private set; }

        #endregion

        /// <summary>
        /// CreateUnitPositions must run here so that AlignUnits has a table before the first unit
        /// is added.
        /// </summary>
        protected void Awake()
        {
            PlayerController = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(IsSelfField);
            m_FieldInfo = new FieldInfo();
            CreateUnitPositions();
        }

        /// <summary>
        /// Empty in the base class; without an override the table stays empty and CalcUnitPos has
        /// no row to read for any unit.
        /// </summary>
        protected virtual void CreateUnitPositions()
        {}

        /// <summary>
        /// UnitInfoの上書き
        /// </summary>
        public void ParameterUpdate(ServerFieldInfo info)
        {
            // Fills the cached FieldInfo from the server form; the null argument then makes the
            // other overload skip its Copy and reconcile against this cached data.
            m_FieldInfo.Convert(info);
            ParameterUpdate((FieldInfo)null);
        }

        /// <summary>
        /// UnitInfoの上書き
        /// </summary>
        public void ParameterUpdate(FieldInfo info = null)
        {

            // フィールドに存在するUnitの内
            // info内に見つからなかったUnitをリストに入れる
            var removeList = new List<Unit>();
            // With a null info the reconcile runs on the data already cached in m_FieldInfo.
            if (info != null)
            {
                m_FieldInfo.Copy(info);
            }

            // UnitInfoリストの数を取得
            int infoUnitCount = m_FieldInfo.UnitList.Count;
            // Removals are gathered first because RemoveUnit changes m_Units, and changing a List
            // while a foreach walks it throws.
            foreach (var unit in m_Units)
            {
                bool isMatched = false;
                for (int i = 0; i < infoUnitCount; i++)
                {
                    isMatched = m_FieldInfo.UnitList[i].Index == unit.Info.Index;
                    if (isMatched)
                    {
                        // 見つかった場合繰り返し処理を抜ける
                        break;
                    }
                }
                if (!isMatched)
                {
                    // 見つからなかった場合リストに登録
                    removeList.Add(unit);
                }
            }

            // リストに登録したUnitを削除する
            foreach (var unit in removeList)
            {
                RemoveUnit(unit);
            }
            // Realigns only when something left, so the remaining units close the gap before any
            // new units are added.
            if (removeList.Count > 0)
            {
                AlignUnits();
            }

            // Unitデータの更新
            // Unit数を再取得する
            infoUnitCount = UnitCount;
            // The bound is the unit count taken before this loop, so units appended by AddUnit lie
            // past it and are not searched again; e.g. with 2 kept units and 1 new entry, j runs
            // over 0 and 1 and the new unit at position 2 is never compared.
            foreach (var info_UnitInfo in m_FieldInfo.UnitList)
            {
                bool isExist = false;
                for (int j = 0; j < infoUnitCount; j++)
                {
                    if (m_Units[j].Info.Index == info_UnitInfo.Index)
                    {
                        // A unit that is still present keeps its list position and only gets new
                        // parameters, so its slot does not change.
                        m_Units[j].ParameterUpdate(info_UnitInfo);
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    AddUnit(info_UnitInfo);
                }
            }
        }

        /// <summary>
        /// 指定された属性のUnit数を取得する
        /// </summary>
        public int GetUnitCount(CardColor elem)
        {
            int count = 0;
            foreach (var unit in m_Units)
            {
                // Compares the base card's Color; an empty field gives 0.
                if (unit.Info.CardInfo.BaseCardInfo.Color == elem)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 指定された属性のUnitのuniqueIndexをリストで取得する
        /// </summary>
        public List<int> GetUnitIndexesByElement(CardColor elem)
        {
            var ids = new List<int>();
            foreach (var unit in m_Units)
            {
                if (unit.Info.CardInfo.BaseCardInfo.Color == elem)
                {
                    ids.Add(unit.Info.Index);
                }
            }
            return ids;
        }

        /// <summary>
        /// uniqueIndexからフィールド内UnitのUnitControllerを取得する
        /// </summary>
        public Unit GetUnitControllerFromIndex(int unitIndex)
        {
            // Linear search by Info.Index that returns null when no unit matches, so callers that
            // use the result need the index to be on this field.
            foreach (var unit in m_Units)
            {
                if (unit.Info.Index == unitIndex)
                {
                    return unit;
                }
            }
            return null;
        }

        /// <summary>
        /// UnitIndexからLisrtのIndexを取得する
        /// ※通信時はメインのフィールドManegeUnitListのインデックスを使い、
        /// UnitControllerを参照するときはList 内でのインデックスを使っている
        /// </summary>
        public int GetIndexFromUnitUnit(int unitIndex)
        {
            // The position returned is also the unit's layout slot; -1 when no unit has that
            // Index.
            for (int i = 0; i < m_Units.Count; i++)
            {
                if (m_Units[i].Info.Index == unitIndex)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// UnitControllerからListのIndexを取得する
        /// </summary>
        public int GetUnitIndexFromUnit(Unit unit)
        {
            // Compares by reference, not by Index; -1 when the unit is not in the list.
            for (int i = 0; i < m_Units.Count; i++)
            {
                if (m_Units[i] == unit)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Unitの表示・登録の前処理
        /// </summary>
        private GameObject InstantiateUnitBase(UnitInfo unitInfo)
        {
            // ゲームオブジェクトを生成（3DのUnit）
            var unit = m_unitInstantiator.Instantiate(false);

            // The unit gets its data and is shown here, while list membership and layout are left
            // to AddUnit and EvoluteUnit.
            unit.Initialize(unitInfo);
            unit.SetActive(true);

            return unit.gameObject;
        }

        /// <summary>
        /// Unitの生成及び追加
        /// </summary>
        public Unit AddUnit(UnitInfo unitInfo)
        {
            // Unitの表示の前処理
            GameObject unitObject = InstantiateUnitBase(unitInfo);

            // New units always go to the end of the list, so they take the last slot and
            // AlignUnits moves the rest to the row for the new count; the position table has rows
            // for at most five units.
            Unit unit = unitObject.GetComponent<Unit>();

            // 登場専用処理（エフェクト等）
            unit.Drive();

            // Uniｔの登録
            m_Units.Add(unit);

            // 再配置
            AlignUnits();

            return unit;
        }

        /// <summary>
        /// 進化処理
        /// </summary>
        public void EvoluteUnit(UnitInfo unitInfo, int baseUnitIndex)
        {
            // Unitの表示の前処理
            GameObject unitObject = InstantiateUnitBase(unitInfo);

            // baseUnitIndex must name a unit on this field; the base unit's transform supplies the
            // sibling order and the start point of the evolve animation.
            Unit unit = unitObject.GetComponent<Unit>();

            // 待機状態ならfalseを入れる
            if (!unitInfo.Activate)
            {
                // A unit that arrives not activated is put in that state before the evolution
                // effects play.
                unit.Deactivate();
            }

            // 進化元のユニット
            Unit baseUnit = GetUnitControllerFromIndex(baseUnitIndex);

            // 階層を合わせる
            unitObject.transform.SetSiblingIndex(baseUnit.transform.GetSiblingIndex());

            // 進化専用処理（エフェクト等）
            unit.Evolute();

            // 進化演出
            unit.EvolveAnimation(baseUnit.transform.position);

            // 進化元を削除し、新しいユニットを追加
            int replaceIndex = m_Units.IndexOf(baseUnit);
            // replaceIndex is read before removal; after RemoveUnit shifts later units down,
            // Insert at that same position puts the new unit exactly where the base unit was, e.g.
            // base at 1 in [A, B, C] gives [A, New, C].
            RemoveUnit(baseUnit);
            m_Units.Insert(replaceIndex, unit);

            // 再配置
            AlignUnits();
        }

        /// <summary>
        /// 進化エフェクトを再生
        /// </summary>
        public void PlayEvoluteEffect(int baseUnitIndex)
        {
            // The evolve effect spawns at the base unit's position moved one unit along negative z
            // by Vector3.back; the base unit must be on this field.
            Unit baseUnit = GetUnitControllerFromIndex(baseUnitIndex);
            var effect = SingletonMonoBehaviour<BattleEffectManager>.Instance;
            var pos = baseUnit.transform.position + Vector3.back;
            effect.PlayEffect(BattleEffectManager.Effect.Evolve, pos, null, true);
        }

        /// <summary>
        /// Unitの削除
        /// </summary>
        public void RemoveUnit(Unit unit)
        {
            // Does not realign; ParameterUpdate and EvoluteUnit call AlignUnits themselves
            // afterwards. The object is deactivated through ObjectActivateChange rather than
            // destroyed.
            m_Units.Remove(unit);
            unit.ObjectActivateChange(false);
        }

        /// <summary>
        /// Indexが一致するUnitをフィールドから削除
        /// </summary>
        /// <param name="index">ユニットインデックス</param>
        public void RemoveUnitIndex(int index)
        {
            // Removes at most the first match; the break also ends the foreach before it would
            // resume over the changed list, which would throw. No realign is done here.
            foreach (var unit in m_Units)
            {
                if (unit.Info.Index == index)
                {
                    RemoveUnit(unit);
                    break;
                }
            }
        }

        /// <summary>
        /// 2体目と10体目の座標の間で、指定されたUnitの配置座標を計算する
        /// </summary>
        public Vector3 CalcUnitPos(int index, int numUnits)
        {
            // rate lies strictly between 0 and 1 and grows with the index; e.g. 3 units at index 1
            // gives 2 / 4 = 0.5, the midpoint of the two anchors, with x = m_UnitPositionsX[2][1].
            // numUnits must be 1 to 5 and index below numUnits, or the table lookup throws.
            float rate = (index + 1.0f) / (numUnits + 1.0f);
            // x座標を決定
            float x = m_UnitPositionsX[numUnits - 1][index];
            // y, z座標を決定
            float y = Mathf.Lerp(UnitPositionLeft.y, UnitPositionRight.y, rate);
            float z = Mathf.Lerp(UnitPositionLeft.z, UnitPositionRight.z, rate);

            return new Vector3(x, y, z);
        }
        /// <summary>
        /// フィールドにある全てのUnitを2体目と10体目の座標の間に再配置する
        /// isSortOnly : true => x座標のみ並び替え false => z座標も並び替え
        /// </summary>
        public void AlignUnits(bool isSortOnly = false)
        {
            // Unit数を取得
            int numUnits = m_Units.Count;
            // Every unit's base position is recorded through SetBasePos, even when only x is
            // moved.
            for (int i = 0; i < numUnits; i++)
            {
                // 移動先を取得
                var dstPos = CalcUnitPos(i, numUnits);

                // 移動先の座標を更新
                m_Units[i].GetComponent<Unit>().SetBasePos(dstPos);

                // With isSortOnly the unit's current y and z stay as they are and only x is set;
                // otherwise the whole position snaps to the slot.
                if (isSortOnly)
                {
                    m_Units[i].transform.SetPositionX(dstPos.x);
                }
                else
                {
                    m_Units[i].transform.position = dstPos;
                }
            }
        }

        /**
		* @fn			LateUpdate ( )
		* @brief		フレーム最後処理
		*/
        private void LateUpdate()
        {
        }

        /// <summary>
        /// Calls Activate on every unit on this field.
        /// </summary>
        public void AllUnitActivate()
        {
            // すべてのユニットを行動完了状態にする
            Units.ForEach(unit => { unit.Activate(); });
        }

        // コマンドが為されていない場合、Unitは移動可能
        public void SetIsMove(bool isMove)
        {
            // 相手ターンの場合、移動不可
            bool is_move = isMove && SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn();

            // Unit数を取得
            int numUnits = m_Units.Count;
            // Movement is allowed only when requested and it is the local player's turn; when it
            // is not allowed, each unit also gets OnRelease(0).
            for (int i = 0; i < numUnits; i++)
            {
                m_Units[i].SetIsMove(is_move);

                if (!is_move)
                {
                    m_Units[i].OnRelease(0);
                }
            }
        }

        /// <summary>
        /// Sets the raycast target of each unit's UI except the unit whose Info.Index equals
        /// notIndex, which keeps its current setting; an index no unit has changes them all.
        /// </summary>
        public void SetCursorRaycast(int notIndex, bool active)
        {
            for (var i = 0; i < Units.Count; ++i)
            {
                if (Units[i].Info.Index == notIndex)
                {
                    continue;
                }

                Units[i].UI.GetComponent<RaycastTarget>().raycastTarget = active;
            }
        }
    }

    /// <summary>
    /// Slots for 1 to 5 units run from negative to positive x in list order; the rows for 4 and 5
    /// units are not centred on zero.
    /// </summary>
    public class OpponentFieldController : FieldControllerBase
    {
        protected override void CreateUnitPositions()
        {
            m_UnitPositionsX = new List<List<float>>()
            {
                new List<float>(){0.0f},
                new List<float>(){-1.125f,1.125f},
                new List<float>(){-2.25f,0.0f,2.25f},
                new List<float>(){-3.9f,-1.65f,0.6f,2.85f},
                new List<float>(){-5.25f,-3.0f,-0.75f,1.5f,3.75f}
            };
        }
    }
    /// <summary>
    /// Uses the same x values as the opponent table in reverse order, so list position 0 sits at
    /// the largest x.
    /// </summary>
    public class SelfFieldController : FieldControllerBase
    {
        public UnitEvent onUnitDeaded = new UnitEvent();

        #region プロパティ
        /// <summary>
        /// These three are fetched in Awake; the Set and Exec methods run their animation
        /// coroutines on m_battleDirection.
        /// </summary>
        private BattleDirectionController m_battleDirection;
        private BlockCommandController m_BlockCommand;
        private NGHintController m_NGHint;
        #endregion

        /// <summary>
        /// Unity calls this Awake instead of the base one, so base.Awake must be called for the
        /// player, the field data and the position table to be set.
        /// </summary>
        void Awake()
        {
            base.Awake();

            m_battleDirection = BattleObjects.Get<BattleDirectionController>(EObject.BattleManager);
            m_BlockCommand = BattleObjects.Get<BlockCommandController>(EObject.BlockCommandWindow);
            // The block command window is hidden as soon as it is fetched.
            m_BlockCommand.OnHide();
            m_NGHint = BattleObjects.Get<NGHintController>(EObject.NGHint);
        }

        protected override void CreateUnitPositions()
        {
            // 自分の場合 - 補正はマイナスする
            m_UnitPositionsX = new List<List<float>>()
            {
                new List<float>(){0.0f},
                new List<float>(){1.125f,-1.125f},
                new List<float>(){2.25f,0.0f,-2.25f},
                new List<float>(){2.85f,0.6f,-1.65f,-3.9f},
                new List<float>(){3.75f,1.5f,-0.75f,-3.0f,-5.25f}
            };
        }

        /// <summary>
        /// Taps outside the local player's turn or on a unit the local player does not own are
        /// ignored; otherwise the decide sound plays and a withdrawal request goes out with the
        /// unit's Index and the turn timer's remaining centiseconds.
        /// </summary>
        public void OnWithdrawalUnit(GameObject unitObject)
        {
            // プレイヤーのターンでなければ操作不可能
            if (!SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn())
            {
                return;
            }

            Unit unit = unitObject.GetComponent<Unit>();
            // 自分のUnitでなければ操作不可能
            if (!unit.IsSelfUnit)
            {
                return;
            }

            // 決定SE再生
            SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(BattleSEManager.CueId.kDecide);

            // ユニットの退却
            Battle.Server.BattleServer.Instance.Sender.SendUnitEvacuation(unit.Info.Index, 
                SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
        }

        /**
		* @fn			OnAttacked ( unitObject )
		* @brief		Unit攻撃
		* @param		unitObject(インスタンス化されたUnit)
		*/
        public void OnAttacked(GameObject unitObject)
        {
            // プレイヤーのターンでなければ操作不可能
            if (!SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn())
            {
                return;
            }

            // When the unit cannot attack, the first matching reason is shown as a hint in this
            // order: round 1 on the first turn, the NotAttack special effect, summons buzz, then
            // not activated. If none matches, no hint is shown, and nothing is sent in either
            // case.
            Unit unitController = unitObject.GetComponent<Unit>();

            // ユニットが攻撃不可能だった場合
            if (!unitController.Info.IsAttack)
            {
                // 敵の先攻1ターン目は攻撃不可の旨表示
                if(SingletonMonoBehaviour<BattleContext>.Instance.Progress.Round == 1 && 
                   SingletonMonoBehaviour<BattleContext>.Instance.Progress.Turn == Turn.First)
                {
                    m_NGHint.Set(NGHintController.Type.Attack_FirstTurnFirstRound);
                }
                // アタック不可ユニットの旨表示
                else if (unitController.Info.IsHaveSpEffect(ServerUnitLabelDefine.SpEffectLabel.NotAttack))
                {
                    m_NGHint.Set(NGHintController.Type.Attack_NotAttackEffect);
                }
                // サモンズバズ状態の旨表示
                else if (unitController.Info.IsSummonsBuzz)
                {
                    m_NGHint.Set(NGHintController.Type.Attack_SummonsBuzz);
                }
                // アタック不可ユニットの旨表示
                else if (!unitController.Info.Activate)
                {
                    m_NGHint.Set(NGHintController.Type.Attack_NotActive);
                }
                return;
            }

            // 攻撃の前処理
            // 自分のUnitなら、サーバに送信(進化説明の待機ユニットも同じ)
            if (unitController.IsSelfUnit)
            {
                // 自分のUnitで、アタックが可能だったら攻撃を送る
                Battle.Server.BattleServer.Instance.Sender.SendUnitAttack(unitController.Info.Index, 
                    SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
            }

            // Connectionにより後は自動で処理される
        }

        /**
		* @fn			SetAttackUnit ( isSelf, unitIndex, callBack )
		* @brief		Unit攻撃開始処理
		* @param		isSelf(自分のUnitか否か)
		* @param		unitIndex(ユニットのuniqueIndex)
		* @param		callBack(終了後に呼ばれる処理)
		*/
        public void SetAttackUnit(bool isSelf, int unitIndex, UnityAction callBack)
        {
            // isSelf picks the field the unit is looked up on, this one or the opponent's through
            // BattleContext; the coroutine runs on this controller either way.
            Unit unitController = isSelf ?
                GetUnitControllerFromIndex(unitIndex) :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.GetUnitControllerFromIndex(unitIndex);

            GameObject unitObject = unitController.gameObject;
            Vector3 unitPos = unitObject.transform.position;
            unitObject.transform.position = unitPos;

            StartCoroutine(m_battleDirection.SetupAttack(unitController, callBack));
        }

        /**
		* @fn			SetBlockUnit ( isSelf, atkUnitIndex, defUnitIndex, callBack )
		* @brief		Unit攻撃対象設定
		* @param		isSelf(自分のUnitか否か)
		* @param		atkUnitIndex(攻撃ユニットのuniqueIndex)
		* @param		defUnitIndex(ブロックユニットのuniqueIndex)
		* @param		callBack(終了後に呼ばれる処理)
		*/
        public void SetBlockUnit(bool isSelf, int atkUnitIndex, int defUnitIndex, UnityAction callBack)
        {
            // Attacker and defender come from opposite fields: the attacker from the isSelf side
            // and the defender from the other, e.g. isSelf true takes the attacker here and the
            // blocker from the opponent's field.
            Unit atk_unitController = isSelf ?
                GetUnitControllerFromIndex(atkUnitIndex) :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.GetUnitControllerFromIndex(atkUnitIndex);
            Unit def_unitController = !isSelf ?
                GetUnitControllerFromIndex(defUnitIndex) :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.GetUnitControllerFromIndex(defUnitIndex);

            StartCoroutine(m_battleDirection.SetTargetLineToUnit(atk_unitController, def_unitController, callBack));
        }

        /**
		* @fn			ExecAttackPlayer ( isSelf, unitIndex, hitCallBack, endCallBack )
		* @brief		プレイヤーフィールドに攻撃
		* @param		isSelf(自分か否か)
		* @param		unitIndex(ユニットのuniqueIndex)
		* @param		hitCallBack(HP減少処理と逆)
		* @param		endCallBack(終了後に呼ばれる処理)
		*/
        public void ExecAttackPlayer(bool isSelf, int unitIndex, UnityAction hitCallBack, UnityAction endCallBack)
        {
            // The unit is looked up on the field chosen by isSelf, as in SetAttackUnit; both
            // callbacks are passed on to PlayerAttack.
            Unit unitController = isSelf ?
                GetUnitControllerFromIndex(unitIndex) :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.GetUnitControllerFromIndex(unitIndex);

            StartCoroutine(m_battleDirection.PlayerAttack(unitController, hitCallBack, endCallBack));
        }

        /**
		* @fn			ExecUnitBattle ( isSelf, atkUnitIndex, defUnitIndex, callBack )
		* @brief		ブロック後のバトル演出
		* @param		isSelf(自分か否か)
		* @param		atkUnitIndex(攻撃ユニットのuniqueIndex)
		* @param		defUnitIndex(ブロックユニットのuniqueIndex)
		* @param		callBack(終了後に呼ばれる処理)
		*/
        public void ExecUnitBattle(bool isSelf, int atkUnitIndex, int defUnitIndex, UnityAction callBack)
        {
            // Same opposite-field lookup as SetBlockUnit.
            Unit atk_unitController = isSelf ?
                GetUnitControllerFromIndex(atkUnitIndex) :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.GetUnitControllerFromIndex(atkUnitIndex);
            Unit dff_unitController = !isSelf ?
                GetUnitControllerFromIndex(defUnitIndex) :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.GetUnitControllerFromIndex(defUnitIndex);

            StartCoroutine(m_battleDirection.BattleCoroutine(atk_unitController, dff_unitController, callBack));
        }

        /**
		* @fn			ExecUnitBattleCancel ( isSelf, attackUnitIndex, blockUnitIndex, callBack, isTouchUnit )
		* @brief		バトルキャンセル
		* @param		isSelf(自分か否か)
		* @param		attackUnitIndex(攻撃ユニットのuniqueIndex)
		* @param		blockUnitIndex(ブロックユニットのuniqueIndex)
		* @param		callBack(終了後に呼ばれる処理)
		* @param		isTouchUnit(ブロック指示線がユニットまでつながるか)
		*/
        public void ExecUnitBattleCancel(bool isSelf, int attackUnitIndex, int blockUnitIndex, UnityAction callBack, bool isTouchUnit = true)
        {
            // Field lookup as in SetBlockUnit; isSelf and isTouchUnit are passed on to
            // BattleCancel.
            Unit atk_unitController = isSelf ?
                GetUnitControllerFromIndex(attackUnitIndex) :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.GetUnitControllerFromIndex(attackUnitIndex);
            Unit def_unitController = !isSelf ?
                GetUnitControllerFromIndex(blockUnitIndex) :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.GetUnitControllerFromIndex(blockUnitIndex);

            StartCoroutine(m_battleDirection.BattleCancel(isSelf, atk_unitController, def_unitController, callBack, isTouchUnit));
        }

        /**
		* @fn			ExecUnitEvacuation ( isSelf, unitIndex, callBack  )
		* @brief		退却演出
		* @param		isSelf(自分か否か)
		* @param		unitIndex(ユニットのuniqueIndex)
		* @param		callBack(終了後に呼ばれる処理)
		*/
        public void ExecUnitEvacuation(bool isSelf, int unitIndex, UnityAction callBack)
        {
            // The unit is looked up as in SetAttackUnit.
            Unit unitController = isSelf ?
                GetUnitControllerFromIndex(unitIndex) :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.GetUnitControllerFromIndex(unitIndex);

            StartCoroutine(m_battleDirection.UnitEvacuation(unitController, callBack));
        }
    }
}
