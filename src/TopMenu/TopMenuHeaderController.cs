/*
 * Fills the top menu header from the current user's data (name, RP and rank icon) synchronously,
 * inside a coroutine that ends at once.
 */
using System.Collections;
using Alralin.Modules.Managers;
using General;
using UnityEngine;
using UnityEngine.UI;

namespace TopMenu
{
  /// <summary>
  /// トップメニュー ヘッダー処理
  /// </summary>
  public class TopMenuHeaderController : MonoBehaviour
  {
    [SerializeField]
    private Text userNameText;
    [SerializeField]
    private Text rpText;
    [SerializeField]
    private GameObject rankArea;

    private readonly string maxRP = "999999999";

    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator Initialize()
    {
      userNameText.text = UserDataManager.Instance.User.Name;
      var rpString = UserDataManager.Instance.User.Rp.ToString();
      // RP longer than nine characters is capped for display, so 1234567890 (10 digits) shows as
      // 999999999.
      rpString = rpString.Length > maxRP.Length ? maxRP : rpString;
      rpText.text = rpString;
      General.RankPrefabManger.SetRank(rankArea, UserDataManager.Instance.User.Rank);
      yield break;
    }
  }
}
