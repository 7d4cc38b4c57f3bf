/*
 * Loads a sprite from Resources without blocking and puts it on this object's SpriteRenderer.
 * Start loads the inspector path when one is set, and Load starts the same process for any path.
 */
using System.Collections;
using UnityEngine;

namespace Sandbox
{
    /// <summary>非同期ロードのサンドボックスコンポーネント</summary>
    public class ResourceLoadAsyncTest : MonoBehaviour
    {
        [SerializeField] string filePath = string.Empty;

        private void Start()
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                StartCoroutine(LoadAsyncTextureCoroutine(filePath));
            }
        }

        public void Load(string filePath)
        {
            StartCoroutine(LoadAsyncTextureCoroutine(filePath));
        }

        public IEnumerator LoadAsyncTextureCoroutine(string filePath)
        {
            var resReq = Resources.LoadAsync<Sprite>(filePath);
            // Checks once per frame until the request is done, logging its progress on each check.
            while (!resReq.isDone)
            {
                Debug.Log("Loading progress:" + resReq.progress);
                yield return 0;
            }
            // The as cast gives null when the asset is missing or is not a Sprite, which clears
            // the renderer.
            GetComponent<SpriteRenderer>().sprite = resReq.asset as Sprite;
        }
    }
}
