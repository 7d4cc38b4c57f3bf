/*
 * Drives one agent portrait on the versus screen. SetFirst switches between the first-turn and
 * second-turn shadow objects, and the Load coroutine fetches the agent's materials and sprite by
 * id. Load waits for both material loads to finish before it loads the sprite, so the character
 * image gets its material before its sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UniRx;

namespace Versus
{
    public class VersusAgent : MonoBehaviour
    {
        #region フィールド

        /// <summary>
        /// Only one of the two shadow objects is active at a time; SetFirst shows this one when the
        /// agent moves first.
        /// </summary>
        [SerializeField, Tooltip("先攻時の影オブジェクト")]
        private GameObject m_FirstShadow;

        [SerializeField, Tooltip("後攻時の影オブジェクト")]
        private GameObject m_SecondShadow;

        [SerializeField, Tooltip("先攻時の影画像")]
        private Image m_FirstShadowImage;

        [SerializeField, Tooltip("後攻時の影画像")]
        private Image m_SecondShadowImage;

        [SerializeField, Tooltip("エージェント画像")]
        private Image m_CharacterImage;

        [SerializeField, Tooltip("エフェクト画像")]
        private Image m_EffectImage;

        #endregion フィールド

        #region パブリックメソッド

        /// <summary>
        /// 先攻かどうか
        /// </summary>
        public void SetFirst(bool i_IsFirst)
        {
            // Either shadow may be unassigned; a missing one is simply skipped.
            if (m_FirstShadow != null)
            {
                m_FirstShadow.SetActive(i_IsFirst);
            }
            if (m_SecondShadow != null)
            {
                m_SecondShadow.SetActive(!i_IsFirst);
            }
        }

        /// <summary>
        /// 初期化 テクスチャなど読み込む
        /// </summary>
        public IEnumerator Load(string i_Id)
        {
            var id = i_Id;

            // Both paths come from format strings in VersusDefine, with the same id supplied for
            // up to three placeholders.
            var spritePath = string.Format(VersusDefine.AGENT_PATH + "/" + VersusDefine.AGENT_SPRITE_NAME, id, id, id);
            var materialPath = string.Format(VersusDefine.AGENT_PATH + "/" + VersusDefine.AGENT_MATERIAL_NAME, id, id, id);

            // Merge runs both material loads concurrently, and StartAsCoroutine waits until both
            // have completed.
            yield return Observable.Merge(
                //材質読み込み
                Observable.FromCoroutine(() => LoadMaterial(spritePath)),
                Observable.FromCoroutine(() => LoadMaterialAdditive(materialPath)))
                .StartAsCoroutine();

            // The texture name format takes the id as its only argument.
            var spriteName = string.Format(VersusDefine.AGENT_TEXTURE_NANE, id);

            // テクスチャ読込み
            yield return DeckEdit.DeckEditHelper.LoadSpriteAsObservable(spritePath, spriteName)
                                                .TakeUntilDestroy(this).Do(sprite =>
            {
                // TakeUntilDestroy ties the load to this object, so destroying it ends the
                // wait and stops a pending assignment.
                m_CharacterImage.sprite = sprite;
            }).ToYieldInstruction();
        }

        /// <summary>
        /// エージェント材質読込
        /// </summary>
        private IEnumerator LoadMaterial(string i_Path)
        {
            yield return DeckEdit.DeckEditHelper.LoadMaterialAsObservable(i_Path).TakeUntilDestroy(this).Do(material =>
            {
                m_CharacterImage.material = material; //材質セット
            }).ToYieldInstruction();
        }

        /// <summary>
        /// エージェントアディティブ材質読込
        /// </summary>
        private IEnumerator LoadMaterialAdditive(string i_Path)
        {
            yield return DeckEdit.DeckEditHelper.LoadMaterialAsObservable(i_Path).TakeUntilDestroy(this).Do(material =>
            {
                // One additive material is shared by both shadow images and the effect image,
                // whichever shadow is currently active.
                m_FirstShadowImage.material = material;
                m_SecondShadowImage.material = material;
                m_EffectImage.material = material;
            }).ToYieldInstruction();
        }

        #endregion パブリックメソッド
    }
}
