/*
 * Keeps an image showing the illustration of the current deck's agent. Initialize starts a watch
 * on the agent id. Each value, including the first, runs InitializeImage, which loads a material
 * and then a sprite from a path built from the id, and applies both together.
 */
using UniRx;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

namespace DeckEdit
{
    /// <summary>
    /// エージェントの使用画像用クラス
    /// </summary>
    public class DeckViewAgentIllustrationObject : MonoBehaviour
    {
        [SerializeField] Image Image;

        IDisposable DisposableSprite { set; get; }
        IDisposable DisposableMaterial { set; get; }

        public IEnumerator Initialize()
        {
            RegisterRelation();
            yield break;
        }

        private void RegisterRelation()
        {
            this.ObserveEveryValueChanged(_ => UserDeckDataManager.Instance.CurrentDeckData.agentID)
                .Subscribe(id =>
                {
                    Observable.FromCoroutine(() =>
                            InitializeImage())
                        .Subscribe()
                        .AddTo(this);
                }).AddTo(this);
        }

        IEnumerator InitializeImage()
        {
            int agentId = UserDeckDataManager.Instance.CurrentDeckData.agentID;
            // For agentId 3 the name is atlas_deckEdit_pc_03, the path ends with
            // atlas_deckEdit_pc_03/atlas_deckEdit_pc_03_00/atlas_deckEdit_pc_03_00, and the sprite
            // name is pc_03_00_00.
            string name = string.Format("atlas_deckEdit_pc_0{0}", agentId);

            string path = string.Format("Textures/DeckEdit/UI/userROM/{0}/{0}_00/{0}_00", name);

            // Disposing the earlier load first stops an older material or sprite from being
            // applied after the agent changes.
            if (DisposableMaterial != null)
            {
                DisposableMaterial.Dispose();
                DisposableMaterial = null;
            }
            DisposableMaterial = DeckEditHelper.LoadMaterialAsObservable(path).Subscribe(material =>
            {
                if (DisposableSprite != null)
                {
                    DisposableSprite.Dispose();
                    DisposableSprite = null;
                }
                DisposableSprite = DeckEditHelper.LoadSpriteAsObservable(path, string.Format("pc_0{0}_00_00", agentId.ToString())).Subscribe(sprite =>
                 {
                     Image.sprite = sprite;
                     Image.material = material;
                 }).AddTo(this);
            }).AddTo(this);

            yield break;
        }
    }
}
