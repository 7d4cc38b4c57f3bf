using UnityEngine;

namespace Battle.Server
{
    /// <summary>
    /// Contract for the battle flow callbacks. The "count" passed to the chain-style callbacks is
    /// the chain count of the current resolution. Summon and evolve each have a per-unit "After"
    /// and a group "AfterAll", so an implementer can tell one step of a chain from its end.
    /// </summary>
    public interface IBattleManager
    {
        /// <summary>
        /// CPUと通信する際のCPUさんを指定する
        /// </summary>
        /// <param name="value"></param>
        void SetCPU(General.CPUInfo value);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// 初期化時に呼ばれる
        /// </summary>
        void OnInitialize();

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// バトル開始時に呼ばれる
        /// </summary>
        void OnBattleStart();

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// バトル終了時に呼ばれる
        /// </summary>
        /// <param name="isWin">受け取り手が勝ってるか</param>
        void OnResult(bool isWin);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// マリガン開始時に呼ばれる
        /// </summary>
        void OnMulliganStart();

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// マリガン終了時に呼ばれる
        /// </summary>
        void OnMulliganEnd();

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// ターン最初の、自分のターンになったときに呼び出される
        /// </summary>
        void OnTurnStart();

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// ターン最後の、自分のターンが終了したときに呼び出される
        /// </summary>
        void OnTurnEnd();

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// 主にトリガーゾーンで自分のターンが終了し、ターンが変わったときに呼び出される
        /// </summary>
        void OnTurnChange();

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// いずれかのモンスターがフィールドに召喚された後に呼ばれる
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUnitSummmonAfter(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// 何かしらのモンスター群がフィールドに全て召喚された（連鎖してる）後に呼ばれる
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUnitSummmonAfterAll(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// どこかのモンスターが進化した後に呼ばれる
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUnitEvolveAfter(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// 何かしらのモンスター群が進化全て終了した（連鎖してる）後に呼ばれる
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUnitEvolveAfterAll(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// 何かしらの戦闘が終わったあと
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUnitBattleEndAfter(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// 何かしらのモンスター群がブロックする前
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUnitBlockBefore(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// 何かしらのモンスター群がブロックした後
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUnitBlockAfter(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// どこかのモンスターがクロックアップした後
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUnitClockupAfter(int count);


        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// どこかのモンスターがオーバークロックした後
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUnitOverClockAfter(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// どこかのモンスターが特殊召喚した後に呼ばれる
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnHandOverrideAfter(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// どこかのモンスターがバーストした後に呼ばれる
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnTriggerSetAfter(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// ジョーカーカードがセットされた時に呼ばれる
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnDrawJoker(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// ジョーカーカードを使用した後に呼ばれる
        /// </summary>
        /// <param name="count">チェーンカウント</param>
        void OnUseJokerAfter(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// ターゲットが選択される前に呼び出される
        /// </summary>
        void OnTargetSelectBefore(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// ターゲット選択が終わった後に呼び出される
        /// </summary>
        /// <param name="count"></param>
        void OnTargetSelectAfter(int count);

        /// <summary>
        /// [ SERVER to CLIENT (命令型) ]
        /// インターセプトの選択が始まる時
        /// </summary>
        /// <param name="count"></param>
        void OnInterceptSelect(int count);
    }
}
