/*
 * Registers two debug list button prefabs with the ResourceManager base and loads both in sequence
 * when initialized.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace Battle
{
    //===================================================================
    //!	デバッグ用リソースクラス
    //===================================================================
    public class DebugResource : ResourceManager<DebugResource.ERes, GameObject>
    {
        //===================================================================
        //! 列挙型
        //===================================================================
        public enum ERes
        {
            ListButton,
            ListCardButton,

            /// <summary>
            /// Num is the sentinel that ends the load loop, not a resource, so new keys go before
            /// it.
            /// </summary>
            Num,
        };


        //===================================================================
        //! 宣言
        //===================================================================
        // リソースパス.
        private static readonly Dictionary<ERes, string[]> Path = new Dictionary<ERes, string[]>()
	    {
            { ERes.ListButton, new string[] { "Prefabs/Battle/BattleDebug/Button.prefab.asset", "Button"} },
            { ERes.ListCardButton, new string[] { "Prefabs/Battle/BattleDebug/CardButton.prefab.asset", "CardButton" } },
	    };




        //===================================================================
        //! 動作
        //===================================================================
        protected override IEnumerator OnInitialize()
        {
            // パス設定.
            SetPath(Path);

            // Steps through the enum by incrementing it, which relies on default numbering from
            // ListButton at 0 up to Num.
            for (ERes eRes = ERes.ListButton; eRes < ERes.Num; ++eRes)
            {
                // Each load completes before the next one starts.
                yield return Load(eRes).StartAsCoroutine();
            }

            yield break;
        }
    }
}
