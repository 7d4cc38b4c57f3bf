/*
 * Handles an error reported during battle by ending the match and going back to the top menu.
 * Entry logs the error and, without MageNetwork, ends the action at once; otherwise it blocks new
 * actions and input. Exec walks a state machine: show the error dialog, call IncCheatRanking and
 * NoContest, wait for the dialog, a tap and the ranking callback, then fade out. Leave saves the
 * close status, cleans up the game, loads TopMenu and clears the action queue.
 */
using Battle.Server;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using General;
using UnityEngine;
using Dortario.MageSDK.Utils;

namespace Battle
{
    public class BattleActionError : BaseBattleAction
    {
        private enum EDirectionState
        {
            Wait      = 0 ,             // 初期化 
            WindowWait,
            TapWait,
            CallBackWait,
            Fade ,
            End ,
        }

        private EDirectionState m_eState;

        private ActionInfoError m_Info;
        private DialogController m_Dialog;
        private bool m_IsCheatAPIEnd;

        public BattleActionError(ActionInfoError info)
        {
            m_Info = info;
        }

        protected override bool Entry()
        {
            Debug.Log("Error " + m_Info.ErrorTaskName + " " + m_Info.ErrorType);

            if(!GameManager.Instance.MageNetwork){
                // End is set directly, so the manager removes this action without calling Leave,
                // and no cleanup or scene change happens.
                StateChange(ActionState.End);
                return true;
            }

            m_Dialog = BattleObjects.Get<DialogController>( EObject.DialogWindow );

            // 行動ブロック
            BattleActionManager.Instance.Lock();
            // With BattleActionManager locked just above, AddAction and AddActionTop ignore every
            // new action, so only the ones already queued remain.
            OperationControllerBase.Instance.Lock();
            m_IsCheatAPIEnd = false;
            m_eState = EDirectionState.Wait;
            return true;
        }

        protected override bool Exec()
        {
            switch (m_eState)
            {
                // Runs once: the dialog, the ranking request and NoContest are all issued on the
                // first Exec call.
                case EDirectionState.Wait:
                {
                    // ウィンドウ表示
                    m_Dialog.SetParameterError();
                    // 実績システムを記録
                    UserDataManager.Instance.User.IncCheatRanking(CallBack);
                    // 敗戦
                    BattleServer.Instance.NoContest();
                    m_eState = EDirectionState.WindowWait;
                } break;
                
                case EDirectionState.WindowWait:
                {
                    // ウィンドウの状態が表示待ちならば処理
                    if( m_Dialog.IsEnd() )
                    {
                        // タッチ待ち
                        m_eState = EDirectionState.TapWait;
                    }
                } break;

                // GetMouseButtonDown is true only on the frame the button goes down, so one press
                // moves on exactly once.
                case EDirectionState.TapWait:
                {
                    // 画面が触られたかのチェック
                    if( Input.GetMouseButtonDown( 0 ) )
                    {
                        // コールバック待ち
                        m_eState = EDirectionState.CallBackWait;
                    }
                } break;
                
                case EDirectionState.CallBackWait:
                {
                    // The ranking callback may arrive before or after the tap; the fade starts
                    // only once both have happened.
                    if(m_IsCheatAPIEnd){
                        FadeManager.Instance.FadeOut( 0.2f, null );
                        m_eState = EDirectionState.Fade;
                    }
                    
                } break;

                case EDirectionState.Fade:
                {
                    // フェードが終了したかどうか
                    if( FadeManager.Instance.IsFadeEnd() )
                    {
                        // 終了へ
                        m_eState = EDirectionState.End;
                        return true;
                    }
                } break;

                case EDirectionState.End:
                {
                    return true;
                }
            }

            return false;
        }

        protected override bool Leave()
        {
            // 終了して次に進む
            GameDataManager.SaveCloseApplicationSupportStatus(CloseApplicationSupport.Status.BATTLE, false);
            GameManager.Instance.Cleanup();
            Singleton<Alralin.Modules.Game.GameModule>.Instance.CleanupCurrentGame();
            BattleSceneManager.Instance.LoadScene("TopMenu" );
            // Clear empties the queue, this action included; the manager's RemoveTopAction that
            // follows checks for an empty list, so nothing else is removed.
            BattleActionManager.Instance.Clear();
            return true;
        }

        /// <summary>
        /// The flag is set even when the request failed, after logging the error, so a failed
        /// request does not stop the exit.
        /// </summary>
        private void CallBack( System.Exception error )
        {
            if( error != null )
            {
                Debug.Log( error );
            }
            m_IsCheatAPIEnd = true;
        }
    }
}
