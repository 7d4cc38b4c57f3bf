/*
 * Lazily created singleton holding the current scene name as a reactive property, alongside the
 * active scene's name in lower case. SetTrigger makes subscribers receive the stored value again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;



namespace General
{
    /// <summary>
    /// 現在のシーンを管理するシングルトン。
    /// </summary>
    public class CurrentSceneManager
    {
        public ReactiveProperty<string> CurrentScene = new ReactiveProperty<string>();
        private CurrentSceneManager()
        {
        }
        private static CurrentSceneManager instance = null;
        public static CurrentSceneManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CurrentSceneManager();
                }
                return instance;
            }
        }

        public string ActiveScene
        {
            get
            {
                return SceneManager.GetActiveScene().name.ToLower();
            }
        }

        /// <summary>
        /// CurrentSceneのSubscribeが呼ばれるようにする。
        /// </summary>
        public void SetTrigger()
        {
            var scene = CurrentScene.Value;
            // UniRx ReactiveProperty skips assignments equal to the current value, so passing
            // through string.Empty forces two notifications, the empty one first.
            CurrentScene.Value = string.Empty;
            CurrentScene.Value = scene;
        }
    }
}
