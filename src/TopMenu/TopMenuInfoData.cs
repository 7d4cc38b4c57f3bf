/*
 * Holds notice entries, each with an icon name, text, date and new flag, plus a list wrapper for
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TopMenu
{
  [Serializable]
  public class TopMenuInfoData
  {
    public string iconName;
    public string text;
    /// <summary>
    /// Kept private as text; Date parses it on each read, and a null or unparsable value throws.
    /// </summary>
    [SerializeField]
    private string date;
    public bool isNew;

    // 外部からの参照はこっちを使ってほしい
    public DateTime Date { get { return DateTime.Parse(date); } }
  }

  [Serializable]
  public class TopMenuInfoDataList
  {
    [SerializeField]
    public List<TopMenuInfoData> info;
  }
}
