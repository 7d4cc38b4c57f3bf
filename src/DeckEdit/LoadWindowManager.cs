/*
 * Keeps one window active at a time. Load ends the active window and then, unless the request was
 * for that same type, builds or reuses a controller and runs its initialisation coroutine. Records
 * are stored per WindowType, so a type marked IsDontDestroy keeps its controller after closing and
 * is reinitialised instead of rebuilt. IsLoading rejects new loads from the start of a load until
 * initialisation finishes or the window is ended mid-initialisation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DeckEdit;
using UniRx;

namespace DeckEdit
{
    /// <summary>
	/// ウィンドウを管理するクラス
	/// </summary>
	public class LoadWindowManager :MonoBehaviour
    {
        private static LoadWindowManager m_Instance;
        public static LoadWindowManager Instance
        {
            get
            {
                return m_Instance;
            }
        }

        public bool IsLoading
        {
            get;
            private set;
        }

        // 現在存在しているウィンドウを記録する辞書型
        private Dictionary<WindowType, WindowInfo> Windows = new Dictionary<WindowType, WindowInfo>();

        private void Awake()
        {
            if(Instance !=null)
            {
                // Destroy on the previous component removes that component only, not its
                // GameObject; the newest instance becomes Instance.
                Destroy(m_Instance);
            }
            m_Instance = this;
        }

        /// <summary>
        /// 画面のロード
        /// </summary>
        /// <param name="info">戻り値は登録したウインドウのアウトプット</param>
        public void Load(WindowInfo info,WindowParamInfo param= null)
        {
            // Requests made while a load is running are dropped, not queued.
            if(IsLoading)
            {
                return;
            }

            WindowInfo activeWindow = GetActiveWindow();
            if (activeWindow != null)
            {
                // Requesting the type already open acts as a toggle: that window is ended and
                // nothing new opens.
                bool isSame = info.Type == activeWindow.Type;
                EndProcess(activeWindow);
                if (isSame)
                {
                    return;
                }
            }
            
            if(info.CallbackPreInitialize!=null)
            {
                info.CallbackPreInitialize();
            }

            // Set after the pre-initialise callback, so that callback runs before loading is
            // flagged.
            IsLoading = true;

            Observable.FromCoroutine(() =>
                _Load(info, param)
            ).StartAsCoroutine();
        }

        private IEnumerator _Load(WindowInfo info,WindowParamInfo param =null)
        {
            info.IsActive = true;

            //再初期化か新規初期化かをチェック
            bool isReInitialize = IsReInitialize(info);

            //辞書型に登録されているか確認
            if (!Windows.ContainsKey(info.Type))
            {
                Windows.Add(info.Type, info);
            }
            else
            {
                // The new record replaces the stored one but inherits its controller; for a type
                // without IsDontDestroy that controller was nulled on close, so it is rebuilt just
                // below.
                info.Controller = Windows[info.Type].Controller;
                Windows[info.Type] = info;
            }
            
            //コントローラーが未設定であれば生成する 再初期化処理を除く
            if(!isReInitialize)
            {
                // A fresh instance is created under ParentObj from Prefab, which must carry an
                // AWindowController.
                GameObject instans = info.ParentObj.CreateAddChild(info.Prefab);
                info.Controller = instans.GetComponent<AWindowController>();

                // Parameters reach only newly created controllers; on reinitialisation param is
                // ignored.
                if (param != null)
                {
                    info.Controller.SetParameter(param.CardIds, param.CardIdArt);
                }
            }

            System.Collections.IEnumerator enumerator;
            if (isReInitialize)
            {
                // Both paths give the controller a callback that ends this window through
                // EndProcess, so the window can close itself; if that happens mid-initialisation,
                // IsLoading is cleared there.
                enumerator = info.Controller.ReInitialize(() =>
                {
                    EndProcess(info,true);
                });
            }
            else
            {
                enumerator = info.Controller.Initialize(() =>
                {
                    EndProcess(info,true);
                });
            }
            // Chosen before the coroutine runs and invoked without a null check, so the callback
            // matching this path must be set on info.
            Action<AWindowController> callbackInitialized = (isReInitialize) ? info.CallbackReInitialized : info.CallbackInitialized;
            // On completion the callback runs first, then the stored coroutine is stopped and
            // cleared, and loading ends.
            info.Coroutine = Observable.FromCoroutine(() => enumerator).StartAsCoroutine(
                _ =>
                {
                    //クールバック呼んで、コルーチンを終了する
                    callbackInitialized(info.Controller);
                    InitializeEndProcess(info);
                    IsLoading = false;
                }
            );
            yield return info.Coroutine;
        }

        //再初期化を行うかどうか、データに残して破棄しない名前がある場合で、コントローラー生成済みの場合のみtrue
        private bool IsReInitialize(WindowInfo info)
        {
            // Example: a DontDestroy window opened, closed and loaded again still has its
            // controller, so this returns true; a window without the flag had its controller
            // nulled on close and returns false.
            if (info.IsDontDestroy && Windows.ContainsKey(info.Type))
            {
                WindowInfo winInfo = Windows[info.Type];
                return winInfo.Controller != null;
            }
            return false;
        }

        //終了処理
        private void EndProcess(WindowInfo _info,bool callback =false)
        {
            // The type must already be registered, since the record found here is used directly.
            WindowInfo info = GetWindowInfo(_info.Type);
            //初期化中であれば板初期化終了
            if (info.IsInitializing())
            {
                // Ending a window mid-initialisation stops its coroutine and releases the loading
                // flag; its end callback is not called in this case.
                InitializeEndProcess(info);
                IsLoading = false;
            }
            else
            {
                // A fully initialised window gets its end callback instead, so CallbackEnd must be
                // set.
                info.CallbackEnd();
            }
            // Windows marked IsDontDestroy keep their controller object so the next Load
            // reinitialises it.
            if(!info.IsDontDestroy)
            {
                if(info.Controller !=null)
                {
                    Destroy(info.Controller.GetGameObject());
                }
                info.Controller = null;
            }
            // Cleared last so GetActiveWindow no longer returns this record.
            info.IsActive = false;
        }

        // 初期化終了処理
        private void InitializeEndProcess(WindowInfo info)
        {
            EndCoroutine(info);
        }

        // 辞書型から情報を取得して返す
        private WindowInfo GetWindowInfo(WindowType type)
        {
            WindowInfo info = null;
            if (Windows.ContainsKey(type))
            {
                info = Windows[type];
            }
            return info;
        }

        // 辞書型から生成している情報を取得して返す
        private WindowInfo GetActiveWindow()
        {
            // Returns the first active record in dictionary order, or null; Load ends the active
            // window before activating another, so normally at most one is active.
            return Windows
            .Select(window => window.Value)
            .Where(info => info.IsActive)
            .FirstOrDefault();
        }

        // コルーチンを停止する
        private void EndCoroutine(WindowInfo info)
        {
            StopCoroutine(info.Coroutine);
            info.Coroutine = null;
        }
    }
}
