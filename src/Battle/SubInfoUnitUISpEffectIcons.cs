/*
 * Shows a unit's special-effect icons in pages of up to three and steps through the pages when
 * Next is called. Init collects the three child icon Images, stores the unit and registers this
 * object with the SubInfoSpEffectIconController fetched from BattleObjects. ListUpdate walks
 * SpEffectPriority in order and gathers one sprite for each effect the unit has. It splits those
 * sprites into PageObject pages and compares them with the pages shown last, resetting to the
 * first page when the content changes or the object is newly enabled. Open hides the unit's BP
 * frame while the icons are visible, and Close restores it.
 */
#pragma warning disable 219

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Server = Battle.Server;
using Alralin.Modules.StaticData.Types;

namespace Battle
{
    public class SubInfoUnitUISpEffectIcons : MonoBehaviour
    {
        /// <summary>
        /// Order of this array is the display order of the icons. Dummy is not tested as a special
        /// effect; ListUpdate shows its icon when the unit has a field ability.
        /// </summary>
        readonly static Server.ServerUnitLabelDefine.SpEffectLabel[] SpEffectPriority = new[]
        {
            Server.ServerUnitLabelDefine.SpEffectLabel.NotEvolve,
            Server.ServerUnitLabelDefine.SpEffectLabel.DisableAbility,
            Server.ServerUnitLabelDefine.SpEffectLabel.Dummy,
            Server.ServerUnitLabelDefine.SpEffectLabel.SelectorHack,
            Server.ServerUnitLabelDefine.SpEffectLabel.ForceBlock,
            Server.ServerUnitLabelDefine.SpEffectLabel.NotBlock,
            Server.ServerUnitLabelDefine.SpEffectLabel.NotAttack,
            Server.ServerUnitLabelDefine.SpEffectLabel.NoTurnstartActiveRefresh,
            Server.ServerUnitLabelDefine.SpEffectLabel.ExcludeGuard,
            Server.ServerUnitLabelDefine.SpEffectLabel.DestroyGuard,
            Server.ServerUnitLabelDefine.SpEffectLabel.NowBpGuard,
            Server.ServerUnitLabelDefine.SpEffectLabel.BpGuard,
            Server.ServerUnitLabelDefine.SpEffectLabel.BpGuardByEffect,
            Server.ServerUnitLabelDefine.SpEffectLabel.Trample,
            Server.ServerUnitLabelDefine.SpEffectLabel.Fortitude,
            Server.ServerUnitLabelDefine.SpEffectLabel.NoElementAbilitySelected,
            Server.ServerUnitLabelDefine.SpEffectLabel.UnBlockable,
            Server.ServerUnitLabelDefine.SpEffectLabel.ActiveGuard,
            Server.ServerUnitLabelDefine.SpEffectLabel.BounceGuard,
        };

        private static readonly string ObjPath_Icon = "icon";

        /// <summary>
        /// Number of icon slots on one page, and so the size of each page.
        /// </summary>
        private static readonly int IconNum = 3;

        /// <summary>
        /// Horizontal distance between the centres of neighbouring icons on a page.
        /// </summary>
        private static readonly float ImageWidth = 80f;

        private Unit m_Unit;

        /// <summary>
        /// Page currently shown, as an index into m_PrevIcons; ListUpdate keeps it below the page
        /// count.
        /// </summary>
        private int m_Index;

        private List<Image> m_Objects = new List<Image>();

        /// <summary>
        /// Pages from the last change of content; keeping them lets the page index carry over while
        /// the effects stay the same.
        /// </summary>
        private List<PageObject> m_PrevIcons = new List<PageObject>();

        public void Init(Unit unit)
        {
            for (int i = 0; i < IconNum; i++)
            {
                // Child names are built by appending i + 1 to "icon", giving icon1, icon2 and
                // icon3.
                m_Objects.Add(transform.FindChild(ObjPath_Icon + (i + 1)).GetComponent<Image>());
            }

            m_Unit = unit;

            var spEffectUI = BattleObjects.Get<SubInfoSpEffectIconController>(EObject.UnitUI);
            spEffectUI.Add(this);
        }

        public void Next()
        {
            // While hidden the index is left alone; OnEnable starts again from the first page
            // anyway.
            if (gameObject.activeInHierarchy == false)
            {
                return;
            }

            // Running past the last page wraps around in ListUpdate: with 2 pages, index 1 becomes
            // 2, which is not below the count of 2, so it resets to 0.
            ++m_Index;
            ListUpdate();
        }

        public void Open()
        {
            m_Index = 0;
            gameObject.SetActive(true);

            // BPを消す
            m_Unit.UI.BpFrame.SetActive(false);
        }

        public void Close()
        {
            gameObject.SetActive(false);

            // BPを復元する
            m_Unit.UI.BpFrame.SetActive(true);
        }

        private void OnEnable()
        {
            // isNew forces the first page each time the object becomes active.
            ListUpdate(true);
        }

        private void ListUpdate(bool isNew = false)
        {
            // If any link from the unit to its base card info is missing, the icons keep whatever
            // they showed before.
            if (m_Unit == null)
            {
                return;
            }
            if (m_Unit.Info == null)
            {
                return;
            }
            if (m_Unit.Info.CardInfo == null)
            {
                return;
            }
            if (m_Unit.Info.CardInfo.BaseCardInfo == null)
            {
                return;
            }

            // アイコンをリストに格納
            List<PageObject> icons = new List<PageObject>();
            List<Sprite> sprites = new List<Sprite>();
            for (int i = 0, max = SpEffectPriority.Length; i < max; ++i)
            {
                var spefLabel = SpEffectPriority[i];
                // Dummy stands for the field ability rather than a special effect.
                if (spefLabel == Server.ServerUnitLabelDefine.SpEffectLabel.Dummy)
                {
                    // 例外で、CardInfoのフィールド効果を見る
                    if (m_Unit.Info.IsHaveFieldAbility())
                    {
                        sprites.Add(SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetUnitUISpEffect(spefLabel));
                    }
                }
                else
                {
                    if (m_Unit.Info.IsHaveSpEffect(spefLabel))
                    {
                        sprites.Add(SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetUnitUISpEffect(spefLabel));
                    }
                }
            }

            // Pages are filled in order, three sprites each: 7 sprites give pages of 3, 3 and 1.
            for (int i = 0; i < sprites.Count; i += IconNum)
            {
                List<Sprite> ssList = new List<Sprite>();
                for (int j = 0; j < IconNum; ++j)
                {
                    var index = i + j;
                    if (index >= sprites.Count)
                    {
                        break;
                    }
                    ssList.Add(sprites[index]);
                }

                icons.Add(new PageObject(ssList));
            }

            // Pages count as equal only when every sprite matches at the same position.
            bool isSameValue = ListEqualsCheck(icons, m_PrevIcons);

            // sp効果の記述順の先頭が変わるとアイコンのインデックスが0に戻らないので、
            // 以下の処理を追加しました。
            if (isNew || isSameValue == false || icons.Count <= m_Index)
            {
                m_Index = 0;
            }

            // Stored pages are replaced only when the content changes, so the index still points
            // at the same page when nothing changed.
            if (isSameValue == false)
            {
                m_PrevIcons.Clear();
                m_PrevIcons.AddRange(icons);
            }

            // m_Index is already below the page count here, since ListUpdate resets it when
            // icons.Count <= m_Index. With no effects at all, every slot is hidden.
            if (0 < m_PrevIcons.Count)
            {
                m_PrevIcons[m_Index].Set(m_Objects);
            }
            else
            {
                foreach (var obj in m_Objects)
                {
                    obj.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Checks the page counts first, then the sprite count of each page, then each sprite in
        /// turn with UnityEngine.Object inequality. Two empty lists count as equal.
        /// </summary>
        private bool ListEqualsCheck(List<PageObject> list1, List<PageObject> list2)
        {
            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0, max = list1.Count; i < max; ++i)
            {
                if (list1[i].ImageList.Count != list2[i].ImageList.Count)
                {
                    return false;
                }

                for (int j = 0; j < list1[i].ImageList.Count; ++j)
                {
                    if (list1[i].ImageList[j] != list2[i].ImageList[j])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// One page of up to IconNum sprites, copied from the list it is built with.
        /// </summary>
        private class PageObject
        {
            private List<Sprite> m_List = new List<Sprite>();

            public PageObject(List<Sprite> list)
            {
                m_List.Clear();
                m_List.AddRange(list);
            }

            public List<Sprite> ImageList
            {
                get
                {
                    return m_List;
                }
            }

            /// <summary>
            /// Lays out the page's sprites centred on x = 0 and hides the slots it does not fill.
            /// </summary>
            public void Set(List<Image> objects)
            {
                int count = m_List.Count;

                // アイコンを配置
                for (int i = 0; i < IconNum; ++i)
                {
                    if (i < count)
                    {
                        objects[i].gameObject.SetActive(true);
                        objects[i].sprite = m_List[i];

                        // 画像の幅によって表示位置決定
                        Vector2 pos = Vector2.zero;
                        // Centres the row: with 3 icons x is -80, 0 and 80; with 2 it is -40 and
                        // 40; with 1 it is 0.
                        pos.x = -(ImageWidth / 2) * (count - 1) + i * ImageWidth;
                        objects[i].rectTransform.anchoredPosition = pos;
                    }
                    else
                    {
                        objects[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

}
