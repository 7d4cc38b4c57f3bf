using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alralin.Modules.Data;
using Alralin.Modules.Data.interfaces;
using DeckEdit;

using UniRx;
using General;

namespace DeckEdit
{
    /// <summary>
    ///所持エージェントを管理するクラス
    /// </summary>
    public class PossesionAgentManager : IGameDataManager
    {
        /// <summary>
        /// Completes after the first fetch, successful or not. Subscribers that arrive later receive only
        /// completion, with no value.
        /// </summary>
        Subject<Unit> onComplete = new Subject<Unit>();
        private PossesionAgentManager()
        {
        }

        static PossesionAgentManager m_Instance = null;
        public static PossesionAgentManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new PossesionAgentManager();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Waiting here finishes once the server fetch ends. On failure the subject completes
        /// with no value and posessionAgentInfos stays null.
        /// </summary>
        IObservable<Unit> OnComplete()
        {
            return onComplete.AsObservable();
        }

        public PosessionAgentInfos posessionAgentInfos
        {
            get;
            set;
        }

        public override void Initialize(General.GAME_TYPE gameType = GAME_TYPE.NORMAL)
        {
            Observable.FromCoroutine(() => InitializeForServer()).Subscribe();
        }

        #region ServerInitialize
        public IEnumerator InitializeForServer()
        {
            yield return ServerDeckAgentCustomize.GetAgentInfo().StartAsCoroutine(
                 infos =>
                 {
                     this.posessionAgentInfos = infos;
                     onComplete.OnNext(Unit.Default);
                     onComplete.OnCompleted();
                 },
                 ex =>
                 {
                     // A WWWErrorException logs its raw message; any other exception is logged whole.
                     var wwwError = ex as UniRx.WWWErrorException;
                     Debug.LogError(wwwError != null ? wwwError.RawErrorMessage : ex.ToString());
                     onComplete.OnCompleted();
                 }
            );
        }
        #endregion

        public override IEnumerator CoWaitInitialize()
        {
            yield return OnComplete().StartAsCoroutine();
        }

        public override void Load()
        {

        }

        public override void Save()
        {

        }

        /// <summary>
        /// IDからPosessionAgentInfoを返す
        /// </summary>
        /// <param name="agentID"></param>
        /// <returns></returns>
        public PosessionAgentInfo GetPosessionAgentInfo(int agentID)
        {
            // Valid only after initialization has finished; before that, posessionAgentInfos is
            // null.
            return posessionAgentInfos.GetAgentInfo(agentID);
        }
    }
}
