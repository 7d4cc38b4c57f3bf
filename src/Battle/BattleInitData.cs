using System;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// Settings for starting a match. Only the game mode and play mode are serialized. The CPU
    /// choice is not.
    /// </summary>
    [Serializable]
    public class BattleInitData
    {
        /// <summary>
        /// ゲームモード.
        /// </summary>
        public enum EGameMode
        {
            /// <summary>
            /// Initial value, used when no mode has been chosen.
            /// </summary>
            Default,    // 初期値.
            CPU,        // CPUとの対戦.
            Casual,     // カジュアル.
            Rank,       // ランク.
            Tutorial,   // チュートリアル.
            Event,      // イベント.
            Story,      // ストーリーモード.
        }

        /// <summary>
        /// プレイモード.
        /// </summary>
        public enum EPlayMode
        {
            /// <summary>
            /// Player means this client takes part in the match. Watcher means it only watches.
            /// </summary>
            Player,     // プレイ対戦.
            Watcher,    // 観戦対戦.
        }

        /// <summary>
        /// CPU.
        /// </summary>
        public enum ECPU
        {
            /// <summary>
            /// Default means no CPU opponent has been chosen.
            /// </summary>
            Default,            // デフォルト選択なし.
            Tutorial01,         // CPUバトルチュートリアル1.
            Tutorial02,         // CPUバトルチュートリアル2.
            Tutorial03,         // CPUバトルチュートリアル3.
            Tutorial04,         // CPUバトルチュートリアル4.
            HikamiZin01,        // 氷神 迅.
            MikanagiAyaka01,    // 御金木 文香.
            HoshiKohei01,       // 星 紅平.
            SuzumoriMarine01,   // 鈴森 満利音.
            YamashiroGunji01,   // 山代 軍時.
            KyogokuinSaya01,    // 京極院 紗耶.
            KuronoTokiya01,     // 黒野 常夜.
            Story_00_01,    // ストーリー第0話　チュートリアル.
            Story_00_Boss,  // ストーリー第0話　ボス戦.
        }

        // ゲームモード.
        [SerializeField]
        private EGameMode m_GameMode;
        // プレイモード.
        [SerializeField]
        private EPlayMode m_PlayMode;
        // CPU.
        private ECPU m_CPU;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="gameMode"></param>
        /// <param name="playMode"></param>
        /// <param name="cpu"></param>
        public BattleInitData( EGameMode gameMode, EPlayMode playMode, ECPU cpu ) {
            // The values are fixed here. The properties below can only read them.
            this.m_GameMode = gameMode;
            this.m_PlayMode = playMode;
            this.m_CPU = cpu;
        }

        /// <summary>
        /// ゲームモード取得.
        /// </summary>
        public EGameMode GameMode {
            get { return this.m_GameMode; }
        }

        /// <summary>
        /// プレイモード取得.
        /// </summary>
        public EPlayMode PlayMode {
            get { return this.m_PlayMode; }
        }

        /// <summary>
        /// CPU取得.
        /// </summary>
        public ECPU CPU {
            get { return this.m_CPU; }
        }
    }
}
