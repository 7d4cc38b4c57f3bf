/*
 * Singleton component that hands out card back sprites, looking each one up by card color in an
 * ElementSpriteCollection assigned in the inspector.
 */
using UnityEngine;
using Alralin.Modules.StaticData.Types;

namespace General
{
    /// <summary>
    /// カードゲーム内で良く使われるデータ群を保持しているクラス
    /// </summary>
    [RequireComponent(typeof(ElementSpriteCollection))]
    public class CommonDataManager : SingletonMonoBehaviour<CommonDataManager>
    {
        [SerializeField]
        private ElementSpriteCollection cardBackSprites;

        public Sprite GetCardBackSprite(CardColor elem)
        {
            return cardBackSprites[elem];
        }
    }
}
