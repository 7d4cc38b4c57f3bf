/*
 * Caches Sprites in one lazily created instance, made on the first access of Instance and shared
 * afterwards. Paths not containing ".png" get it appended, so "ui/icon" becomes "ui/icon.png". A
 * path that already contains ".png" anywhere is left unchanged.
 */
using UnityEngine;

namespace General
{
    /// <summary>
    /// リソースロードマネージャー
    /// </summary>
    public class TextureLoadManager : ResourceLoadManager<Sprite>
    {
        #region Static

        private static TextureLoadManager m_Instance = null;
        public static TextureLoadManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new TextureLoadManager();
                }
                return m_Instance;
            }
        }
        #endregion

        protected override void AddResourceExtention(ref string path)
        {
            if (!path.Contains(".png")) path += ".png";
        }
    }
}
