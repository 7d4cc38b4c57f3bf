/*
 * Plays a one-shot logo movie, chosen by a joker ID, on this object's mesh, starting two frames
 * after it is asked. The caller first sets the ID with SetJokerID, which builds the file name, and
 * then calls Play. The coroutine waits, runs the start callback and checks that sound binding data
 * exists. It then gives the name plus the .usm extension to the movie player, together with the
 * binder from SoundBindManager. On success the mesh is shown and the base class starts playback;
 * if the data is missing or the file is refused, the failure callback runs instead.
 */
using Battle;
using static Battle.BattleResource;
using Alralin.Modules.Game.Network;
using Alralin.Modules.StaticData.Data;
using General;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Battle
{
    /// <summary>
    /// ジョーカーフォースのロゴムービービュー
    /// </summary>
    [RequireComponent(typeof(CriManaMovieController))]
    public class JokerMovieView : MovieViewBase
    {
        /// <summary>
        /// 再生ファイル名.
        /// </summary>
        private string                  m_FileName          = System.String.Empty;

        // 拡張子.
        private static readonly string kMovieFileExtension  = ".usm";

        #region 初期化.
        override protected void Awake()
        {
            base.Awake();

            // Looping is switched off right after the base setup, so each Play call shows the logo
            // once.
            m_manaPlayer.loop = false;

        }
        #endregion

        #region 公開用処理.
        /// <summary>
        /// ビジビリティ切り替え
        /// </summary>
        /// <param name="i_visible"></param>
        public void SetVisible(bool i_visible)
        {
            // _Play also calls this to reveal the mesh once the file has been accepted.
            GetComponent<MeshRenderer>().enabled = i_visible;
        }

        /// <summary>
        /// ジョーカーIDの指定
        /// </summary>
        /// <param name="jokerId"></param>
        public void SetJokerID(int jokerId)
        {
            // Example: jokerId 3 gives JokerMovie_pc03, and _Play appends .usm to load
            // JokerMovie_pc03.usm; jokerId 12 gives JokerMovie_pc012. _Play reads the name two
            // frames after Play, so this must be called before then.
            m_FileName = "JokerMovie_pc0" + jokerId;
        }

        /// <summary>
        /// ムービーの再生.
        /// </summary>
        public void Play()
        {
            // Passes no callbacks; _Play null-checks both, so a failure goes unreported from this
            // overload.
            this.StartCoroutine(_Play(null, null));
        }

        /// <summary>
        /// 再生する.
        /// </summary>
        /// <param name="playStart"></param>
        /// <param name="failedCallBack"></param>
        public void Play(UnityAction playStart, UnityAction failedCallBack)
        {
            this.StartCoroutine(_Play(playStart, failedCallBack));
        }
        #endregion

        #region 内部処理.
        /// <summary>
        /// 少し遅れさせる.
        /// </summary>
        /// <returns></returns>
        private IEnumerator _Play(UnityAction playStart, UnityAction failedCallBack)
        {
            // Two frames pass before the start callback and the file load, so neither happens in
            // the caller's current frame or the next one.
            yield return null;
            yield return null;

            // プレイスタート.
            if(playStart != null)
            {
                // playStart runs before the sound data check and the file load, so one request can
                // produce playStart followed by failedCallBack.
                playStart();
            }

            // サウンドデータがつかめなかったらソースを再生できません.
            if(SoundBindManager.IsSoundDataExist() == false)
            {
                if(failedCallBack != null)
                {
                    failedCallBack();
                }
                yield break;
            }

            // A false return leaves the mesh hidden and base.Play is not called.
            if(m_manaPlayer.player.SetFile(SingletonMonoBehaviour<SoundBindManager>.Instance.BinderInfo.binder, m_FileName + kMovieFileExtension) == true)
            {
                SetVisible(true);
                base.Play();
            }
            else
            {
                // 失敗時のコールバック.
                if(failedCallBack != null)
                {
                    failedCallBack();
                }
            }
            yield break;
        }
        #endregion
    }
}
