/*
 * Holds one tutorial step as read from JSON by JsonUtility, which also fills the private
 * [SerializeField] fields. Positions and ease names are kept as strings and turned into enums only
 * when a getter runs.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace SystemTutorial
{
    [Serializable]
    public class ActisWindowSequence
    {
        /// <summary>
        /// X and Y name screen slots; Y values also index ActisWindow's YPositions, with NONE
        /// meaning no move.
        /// </summary>
        public enum X
        {
            LEFT,
            RIGHT,
            NONE
        }

        public enum Y
        {
            UPPER,
            MIDDLE,
            LOWER,
            NONE
        }

        /// <summary> 表示させるメッセージ 空の場合はテキストウィンドウを消す </summary>
        public string message;

        /// <summary> 表示左右位置 </summary>
        [SerializeField]
        private string x;

        /// <summary> 表示上下位置 </summary>
        [SerializeField]
        private string y;

        /// <summary> 移動にかける時間 トランジションのない移動の場合は使用しない </summary>
        public float duration;

        /// <summary> xのウィンドウアニメーション 名前はDOTweenEaseと完全に一致している必要がある </summary>
        [SerializeField]
        private string xAnimationEaseType;

        /// <summary> yのウィンドウアニメーション 名前はDOTweenEaseと完全に一致している必要がある </summary>
        [SerializeField]
        private string yAnimationEaseType;


        /// <summary> タップでの表送りを行わない場合はtrue </summary>
        public bool isForceControll;

        /// <summary> キャラのアニメーション 何もアニメーションしない場合は空を入れてください</summary>
        public string charactorAnimationTriggerName;

        public ActisWindowSequence(
            string message,
            string x,
            string y,
            float duration,
            string xAnimationEaseType,
            string yAnimationEaseType,
            bool isForceControll,
            string charactorAnimationTriggerName)
        {
            this.message = message;
            this.x = x;
            this.y = y;
            this.duration = duration;
            this.xAnimationEaseType = xAnimationEaseType;
            this.yAnimationEaseType = yAnimationEaseType;
            this.isForceControll = isForceControll;
            this.charactorAnimationTriggerName = charactorAnimationTriggerName;
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws for an empty, null or unknown name, so JSON
        /// values must spell a member exactly, e.g. "LOWER".
        /// </summary>
        public X GetX()
        {
            return (X) Enum.Parse(typeof(X), x);
        }

        public Y GetY()
        {
            return (Y) Enum.Parse(typeof(Y), y);
        }

        public Ease GetXAnimationEaseType()
        {
            return GetEase(xAnimationEaseType);
        }

        public Ease GetYAnimationEaseType()
        {
            return GetEase(yAnimationEaseType);
        }

        /// <summary>
        /// Shared by both ease getters; the name "Unset" makes ActisWindow skip SetEase.
        /// </summary>
        private Ease GetEase(string easeType)
        {
            return (Ease) Enum.Parse(typeof(Ease), easeType);
        }
    }
}
