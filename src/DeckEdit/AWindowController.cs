/*
 * Base class for deck-edit windows: a MonoBehaviour that implements IWindowController and requires
 * only GetGameObject. Initialize and ReInitialize default to coroutines that end at once without
 * calling callbackEnd, and SetParameter does nothing.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using UnityEngine;


namespace DeckEdit
{
    /// <summary>
    /// UIの抽象クラス
    /// </summary>
    public abstract class AWindowController : MonoBehaviour, IWindowController
    {
        public abstract GameObject GetGameObject();
        /// <summary>
        /// UI生成
        /// </summary>
        /// <param name="callbackEnd">生成終了後のコールバック</param>
        /// <returns></returns>
        public virtual IEnumerator Initialize(Action callbackEnd)
        {
            yield break;
        }
        public virtual void SetParameter(ReadOnlyCollection<int> cardIds, int cardIdArt)
        {
        }

        public virtual IEnumerator ReInitialize(Action callbackEnd)
        {
            yield break;
        }
    }
}
