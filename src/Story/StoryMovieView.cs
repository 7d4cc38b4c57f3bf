/*
 * Plays story movies through the CRI Mana player held by the base class. A file name becomes a
 * path under Movies/Story/ ending in .usm, and looping is turned off. Play prepares a stopped or
 * finished player and waits until it is Ready before handing over to the base Play.
 */
using UnityEngine;

namespace Story
{
    [RequireComponent(typeof(CriManaMovieController))]
    public class StoryMovieView : General.MovieViewBase
    {
        private static readonly string kMovieDirectory = "Movies/Story/";	//ムービーが入っているディレクトリ(Resourcesフォルダ以下
        private static readonly string kMovieFileExtension = ".usm";			//ムービーの拡張子

        protected override void Awake()
        {
            base.Awake();
            m_manaPlayer.loop = false;
        }

        //ファイル名設定
        public void SetMovieFileName(string i_name)
        {
            // For example, "ep01" becomes "Movies/Story/ep01.usm".
            m_manaPlayer.player.SetFile(null, kMovieDirectory + i_name + kMovieFileExtension);
        }

        // 表示切り替え
        public void SetVisible(bool i_visible)
        {
            // This only toggles the MeshRenderer, so the object needs one.
            gameObject.GetComponent<MeshRenderer>().enabled = i_visible;
        }

        //読み込んでから再生する
        public void Play()
        {
            StartCoroutine( _Play());
        }

        System.Collections.IEnumerator _Play()
        {
            // Any other status skips preparation and goes straight to the base Play. A prepared
            // player is polled every frame, with no time limit, until it reports Ready.
            if( m_manaPlayer.player.status == CriMana.Player.Status.PlayEnd ||
                m_manaPlayer.player.status == CriMana.Player.Status.Stop )
            {
                m_manaPlayer.player.Prepare();

                while( m_manaPlayer.player.status != CriMana.Player.Status.Ready )
                    yield return null;
            }

            base.Play();
        }
    }
}
