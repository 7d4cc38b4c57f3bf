/*
 * Draws the dashed arrow from an attacking unit to its target by turning this object toward the
 * target and laying copies of a side-specific segment prefab along the line. Setup records the
 * units and end points, flattens them to z = 0, rotates the object and picks the prefab. Nobasu
 * then destroys the old segments and spawns new ones progressively over a given time. ReSetup
 * repeats the setup from the units' current positions and starts Nobasu itself, and IsReSetup
 * tells a caller from two index lists whether that is needed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Battle
{
    /// <summary>
    /// アタックの指しているかどうか表す矢印の制御クラス
    /// </summary>
    public class AttackLineController : MonoBehaviour
    {
        [SerializeField]
        GameObject lineObjFirst;     // 配置する縦線オブジェクト
        [SerializeField]
        GameObject lineObjSecond;     // 配置する縦線オブジェクト

        // 実際に使うオブジェクト
        GameObject usePrefab;

        /// <summary>
        /// 攻撃するUnit
        /// </summary>
        private Unit m_AttackUnit;

        /// <summary>
        /// 攻撃対象のUnit
        /// </summary>
        private Unit m_BlockUnit;

        /// <summary>
        /// Line開始位置
        /// </summary>
        private Vector3 m_StartPos = Vector3.zero;

        /// <summary>
        /// Line終了位置
        /// </summary>
        private Vector3 m_EndPos = Vector3.zero;

        /// <summary>
        /// 配置オブジェクト間隔
        /// </summary>
        [SerializeField]
        float objIntervalLen = 1.0f;

        /// <summary>
        /// Lineを敷いたオブジェクトのキャッシュ
        /// </summary>
        List<RectTransform> lineObjectList = new List<RectTransform>();

        /// <summary>
        /// UnitとBlockUnitを指定して、矢印をセットアップする
        /// </summary>
        /// <param name="attackUnit">攻撃するユニット</param>
        /// <param name="blockUnit">攻撃対象のユニット</param>
        /// <param name="startPos">矢印の開始位置</param>
        /// <param name="endPos">矢印の終了位置</param>
        public void Setup(Unit attackUnit, Unit blockUnit, Vector3 startPos, Vector3 endPos)
        {
            m_AttackUnit = attackUnit;
            m_BlockUnit = blockUnit;
            m_StartPos = startPos;
            m_EndPos = endPos;

            // Z座標は0で固定する
            m_StartPos.z = 0.0f;
            m_EndPos.z = 0.0f;

            // The angle comes from atan2(dy, dx) in radians. A target straight above gives π/2, so
            // the object turns 90 degrees about z and its local x axis points at the target.
            float angle = Mathf.Atan2(m_EndPos.y - m_StartPos.y, m_EndPos.x - m_StartPos.x);
            this.gameObject.transform.rotation =  Quaternion.Euler(0, 0, Mathf.Rad2Deg * angle);

            // First-turn attackers use lineObjFirst; all others use lineObjSecond.
            usePrefab = m_AttackUnit.Info.Turn == Turn.First ? lineObjFirst : lineObjSecond;
        }

        /// <summary>
        /// 再設定する（ユニットの位置が変わっている前提）
        /// </summary>
        public void ReSetup()
        {
            
            // Without a live attacker there is no start point, so the arrow is neither moved nor
            // redrawn.
            if (m_AttackUnit == null || m_AttackUnit.IsActiveObject == false)
            {
                return;
            }

            m_StartPos = m_AttackUnit.gameObject.transform.position;

            // Z座標は0で固定する
            m_StartPos.z = 0.0f;

            // With no live blocker, the end point from the previous setup is kept.
            if (m_BlockUnit != null && m_BlockUnit.IsActiveObject == true)
            {
                m_EndPos = m_BlockUnit.gameObject.transform.position;
            }
            
                
            float angle = Mathf.Atan2(m_EndPos.y - m_StartPos.y, m_EndPos.x - m_StartPos.x);
            this.gameObject.transform.rotation = Quaternion.Euler(0, 0, Mathf.Rad2Deg * angle);
            usePrefab = m_AttackUnit.Info.Turn == Turn.First ? lineObjFirst : lineObjSecond;

            // The redraw is spread over 0.1 seconds of accumulated frame time.
            StartCoroutine(Nobasu(0.1f));
        }


        /// <summary>
        /// 再設定する必要があるかどうか判定
        /// </summary>
        /// <returns>再設定が必要かどうか判定</returns>
        public bool IsReSetup(List<int> selfBreakList, List<int> oppoBreakList)
        {
            // シールドユニットの場合
            if (m_BlockUnit == null)
            {
                // If the attacker is on the local player's turn side, its index is looked up in
                // selfBreakList; otherwise it is looked up in oppoBreakList.
                List<int> checkList = m_AttackUnit.Info.Turn == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Turn ? selfBreakList : oppoBreakList;
                // A reset is needed when the list is non-empty and lacks the attacker. For
                // example, selfBreakList [2] with attacker index 0 gives true, while index 2 or an
                // empty list gives false.
                if (!checkList.Contains(m_AttackUnit.Info.Index) && checkList.Count > 0)
                {
                    // リセットする
                    return true;
                }
            } 
            else
            {
                List<int> checkAttackList = m_AttackUnit.Info.Turn == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Turn ? selfBreakList : oppoBreakList;
                // The blocker is on the other side, so it is checked against the opposite list,
                // and failing either check requests a reset.
                List<int> checkBlockList = m_AttackUnit.Info.Turn == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Turn ? oppoBreakList : selfBreakList;
                if ( (!checkAttackList.Contains(m_AttackUnit.Info.Index) && checkAttackList.Count > 0) ||
                     (!checkBlockList.Contains(m_BlockUnit.Info.Index) && checkBlockList.Count > 0) )
                {
                    // リセットする
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// 表示されているかどうか
        /// </summary>
        /// <returns>表示されているかどうか</returns>
        public bool IsActive()
        {
            return this.gameObject.activeSelf;   
        }
        
        /// <summary>
        /// 非表示する
        /// </summary>
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 矢印のオブジェクトを配置するコルーチン処理
        /// </summary>
        /// <param name="totalTime"></param>
        /// <returns></returns>
        public IEnumerator Nobasu(float totalTime)
        {
            // Activating first makes a hidden arrow visible again as soon as drawing starts.
            this.gameObject.SetActive(true);

            // Segments from an earlier run are destroyed so that runs never stack.
            lineObjectList.ForEach((obj) =>
            {
                Destroy(obj.gameObject);
            }
            );
            lineObjectList.Clear();

            float totalLength = (m_EndPos - m_StartPos).magnitude;
            // The slot count is truncated. A length of 10 with an interval of 1.0 gives 10 slots
            // at fractions 0, 0.1 … 0.9, and a line shorter than one interval gives 0 slots, so
            // nothing is drawn.
            int putCount = (int)(totalLength / objIntervalLen);
            List<float> putTiming = new List<float>();
            List<Vector3> putPositions = new List<Vector3>();
            List<int> putIndexes = new List<int>();
            for (int i = 0; i < putCount; i++)
            {
                putTiming.Add((float)i / putCount);
                putPositions.Add(Vector3.Lerp(m_StartPos, m_EndPos, (float)i / putCount));
                putIndexes.Add(i);
            }

            float currentTimeSec = 0.0f;

            // Time is advanced before it is used, so the last pass sees a normalized time above 1.
            // Because the largest fraction is below 1, that pass places every slot still pending.
            while (currentTimeSec <= totalTime)
            {
                currentTimeSec += Time.deltaTime;

                float norimalizedTime = currentTimeSec / totalTime;

                // Slots are taken from the front, and their timings rise with the index. Once the
                // front slot is not yet due, none behind it is, and the remaining iterations do
                // nothing.
                for (int i = 0; i < putCount; i++)
                {

                    if (putTiming.Count == 0)
                    {
                        break;
                    }
                    if (putTiming[0] <= norimalizedTime)
                    {
                        // 先頭の4つと末尾の1つは生成しない
                        if (putIndexes[0] >= 4 && putIndexes[0] < putCount - 1)
                        {
                            var pos = putPositions[0];

                            var lineObject = this.gameObject.CreateAddChildUGUI(usePrefab.GetComponent<RectTransform>());
                            lineObject.gameObject.SetActive(true);
                            lineObject.transform.position = pos;
                            lineObject.transform.SetLocalZ(0.0f);
                            lineObject.transform.Rotate(0, 0, -90);

                            lineObjectList.Add(lineObject);
                        }

                        // Skipped slots are removed too, which keeps the fronts of all three lists
                        // aligned.
                        putTiming.RemoveAt(0);
                        putPositions.RemoveAt(0);
                        putIndexes.RemoveAt(0);
                    }
                }

                yield return new WaitForFixedUpdate();
            }
        }
    }
}
