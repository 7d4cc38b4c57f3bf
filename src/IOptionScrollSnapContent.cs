using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// オプションのスクロールスナップで使うコンテンツのインターフェース
/// </summary>
public interface IOptionScrollSnapContent
{
    /// <summary>
    /// コンテンツ一覧
    /// </summary>
    List<GameObject> Contens { get; }

    /// <summary>
    /// 初期化
    /// </summary>
    IEnumerator Initialize();
}
