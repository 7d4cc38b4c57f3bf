/*
 * Fills and shows a dialog that lists the cards obtained from opening packs. The cards are split
 * into a PR container, a container for every other rarity, and an RP line. SetContents filters the
 * item list by rarity and foil flag, sorts each group by CardID, and instantiates one row per card
 * into the matching container, using the m_Items prefab for that group. Open then scrolls the view
 * to the top. Close destroys the rows created in the PR and other containers before handing off to
 * the base dialog, so each opening starts from empty containers instead of appending to the
 * previous list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace General
{
    /// <summary>
    /// m_Items is read at fixed positions, so the serialized list must hold ten prefabs in this
    /// order: 0 C, 1 UC, 2 R, 3 R foil, 4 VR, 5 VR foil, 6 SR, 7 SR foil, 8 PR, 9 PR foil. If the
    /// list is shorter, an ArgumentOutOfRangeException is thrown only when a group at a missing
    /// index actually has a card, because ForEach over an empty group never reads the prefab.
    /// </summary>
    public class CommonDialogNoticePackOpen : CommonDialogBase
    {
        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField]
        [Tooltip("閉じる(OK)ボタン")]
        Button m_CloseButton;

        /// <summary>
        /// スクロールバー
        /// </summary>
        [SerializeField]
        [Tooltip("スクロール")]
        ScrollRect m_ScrollRect;

        /// <summary>
        /// 配置先：PR系
        /// </summary>
        [Tooltip("配置先：PR系")]
        [SerializeField]
        GameObject m_ContentPR;

        /// <summary>
        /// 配置先：PR以外
        /// </summary>
        [SerializeField]
        [Tooltip("配置先：PR以外")]
        GameObject m_ContentOther;

        /// <summary>
        /// 配置先：RP
        /// </summary>
        [SerializeField]
        [Tooltip("配置先：RP")]
        GameObject m_ContentRP;

        /// <summary>
        /// アイテムリスト
        /// </summary>
        [SerializeField]
        [Tooltip("レア度ごとのアイテム")]
        List<GameObject> m_Items;

        /// <summary>
        /// Read-only access to the scroll view; Open goes through this property to reset the scroll
        /// position.
        /// </summary>
        public ScrollRect ScrollRect
        {
            get { return m_ScrollRect; }
        }


        /// <summary>
        /// Start runs once, when the component first becomes active, so the close handler is
        /// subscribed once per instance. AddTo(this) disposes the subscription when this GameObject
        /// is destroyed.
        /// </summary>
        void Start()
        {
            // ボタンにイベントを登録
            m_CloseButton.OnClickAsObservable().Subscribe(_ =>
            {
                Close();
            })
            .AddTo(this);
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void Open(TextAnchor i_textAnhor=TextAnchor.UpperLeft)
        {
            // SetCamea is called on the dialog manager before the base Open, the same order used
            // by the other dialogs that call it.
            SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();
            base.Open();
            // A verticalNormalizedPosition of 1.0 is the top of a ScrollRect, and it is set after
            // base.Open. A long list therefore opens at its start rather than wherever the
            // previous list was left.
            ScrollRect.verticalNormalizedPosition = 1.0f;
        }

        public override void Close()
        {
            // Rows are only ever added by SetContents, so without this cleanup a second opening
            // would show the previous pack's rows plus the new ones. GameObject.Destroy is
            // deferred to the end of the frame, which lets the children be destroyed while the
            // transform is still being enumerated.
            foreach (Transform target in m_ContentPR.transform)
            {
                GameObject.Destroy(target.gameObject);
            }
            foreach(Transform target in m_ContentOther.transform)
            {
                GameObject.Destroy(target.gameObject);
            }
            // m_ContentRP is not cleared because it holds no generated rows; its text is
            // overwritten on the next SetContents that shows it.
            base.Close();
        }

        /// <summary>
        /// Builds the rows for one result: PR cards go to m_ContentPR and all other rarities to
        /// m_ContentOther. Each container is activated only when at least one item belongs to it,
        /// so an empty list hides both. i_ItemList must not be null, since Find is called on it
        /// directly. Row order follows the order of the blocks below: highest rarity first, foil
        /// before non-foil within a rarity, and ascending CardID inside each block.
        /// </summary>
        public void SetContents(List<PackOpen.ObtainItemInfo> i_ItemList, int i_RP)
        {
            // RP分を上限内に制限
            int RP = GameDataManager.ClampRpLimit(i_RP);
            // PR系
            PackOpen.ObtainItemInfo findItem = i_ItemList.Find(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.PR);
            // findItem is only an existence test; the rows themselves come from the FindAll calls
            // below, so one PR card is enough to activate the container.
            if (findItem != null)
            {
                m_ContentPR.SetActive(true);                 
                {
                    // PR(fooil)
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.PR && item.IsFoil == 1);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item => {
                        // Each PR foil row is made from m_Items[9] with m_ContentPR as the parent
                        // argument.
                        var newObj = UnityEx.CreateAddChild(m_ContentPR, m_Items[9]);
                        // GetComponentInChildren returns the first Text on the row or its
                        // children. When the prefab has none, no label is written and the row
                        // keeps its prefab content.
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringRare(item);
                        }
                    });
                }
                {
                    // PR
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.PR && item.IsFoil == 0);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item => {
                        // Index 8 is the non-foil PR prefab. These rows are added after every foil
                        // PR row, so foil PR cards are listed first.
                        var newObj = UnityEx.CreateAddChild(m_ContentPR, m_Items[8]);
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringRare(item);
                        }
                    });
                }                                
            }
            else
            {
                m_ContentPR.SetActive(false);
            }
            // それ以外
            findItem = i_ItemList.Find(item => !(item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.PR));
            if (findItem != null)
            {
                m_ContentOther.SetActive(true);
                {
                    // SR(FOIL)
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.SR && item.IsFoil == 1);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item => {
                        // Index 7 is the SR foil prefab; this is the first group placed in
                        // m_ContentOther.
                        var newObj = UnityEx.CreateAddChild(m_ContentOther, m_Items[7]);
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringRare(item);
                        }
                    });
                }
                {
                    // SR
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.SR && item.IsFoil == 0);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item => {
                        // Index 6 is the non-foil SR prefab.
                        var newObj = UnityEx.CreateAddChild(m_ContentOther, m_Items[6]);
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringRare(item);
                        }
                    });
                }
                {
                    // VR(FOIL)
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.VR && item.IsFoil == 1);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item => {
                        // Index 5 is the VR foil prefab.
                        var newObj = UnityEx.CreateAddChild(m_ContentOther, m_Items[5]);
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringRare(item);
                        }
                    });
                }
                {
                    // VR
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.VR && item.IsFoil == 0);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item => {
                        // Index 4 is the non-foil VR prefab.
                        var newObj = UnityEx.CreateAddChild(m_ContentOther, m_Items[4]);
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringRare(item);
                        }
                    });
                }
                {
                    // R(FOIL)
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.R && item.IsFoil == 1);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item =>
                    {
                        // Index 3 is the R foil prefab.
                        var newObj = UnityEx.CreateAddChild(m_ContentOther, m_Items[3]);
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringRare(item);
                        }
                    });
                }
                {
                    // R
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.R && item.IsFoil == 0);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item =>
                    {
                        // Index 2 is the non-foil R prefab.
                        var newObj = UnityEx.CreateAddChild(m_ContentOther, m_Items[2]);
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringRare(item);
                        }
                    });
                }
                {
                    // U
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.UC);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item =>
                    {
                        // UC and C match on rarity alone, so foil and non-foil copies share one
                        // prefab, m_Items[1] here, and form one sorted run.
                        var newObj = UnityEx.CreateAddChild(m_ContentOther, m_Items[1]);
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            // The UC and C rows get their labels from GetObtainItemStringCommon,
                            // while every SR, VR, R and PR row uses GetObtainItemStringRare.
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringCommon(item);
                        }
                    });
                }
                {
                    // C
                    List<PackOpen.ObtainItemInfo> resultList = i_ItemList.FindAll(item => item.Rarity == Alralin.Modules.StaticData.Types.CardRarity.C);
                    // ソート
                    resultList.Sort(CompareCardID);
                    // リストを実際に表示させる
                    resultList.ForEach(item =>
                    {
                        // Index 0 is the C prefab and this is the last group added, so commons
                        // appear at the end of the list.
                        var newObj = UnityEx.CreateAddChild(m_ContentOther, m_Items[0]);
                        Text textCmp = newObj.GetComponentInChildren<Text>();
                        if (textCmp)
                        {
                            textCmp.text = PackOpen.PackOpenUtility.GetObtainItemStringCommon(item);
                        }
                    });
                }
            }
            else
            {
                m_ContentOther.SetActive(false);
            }
            // Only the clamped value is tested and printed. If the clamp brings the value to zero
            // or below, the RP line is hidden.
            if (RP > 0)
            {
                m_ContentRP.SetActive(true);
                // The RP container reuses a Text that already exists under it rather than a
                // generated row.
                Text textCmp = m_ContentRP.GetComponentInChildren<Text>();
                if (textCmp)
                {
                    // {0:#,0} prints the integer with group separators and no decimals, so 12345
                    // becomes "12,345" under a culture that groups with commas. The color tag only
                    // takes effect when rich text is enabled on the Text.
                    textCmp.text = string.Format("・9枚を超えたカードを分解して\n　<color=#ffdd00ff>{0:#,0} RP</color>を獲得しました。",RP);
                }
            }
            else
            {
                m_ContentRP.SetActive(false);
            }
        }

        /// <summary>
        /// Comparison for List.Sort that orders by ascending CardID: for CardIDs 105 and 230 it
        /// returns -125, so 105 is placed first. List.Sort is not stable, so rows with equal CardID
        /// may come out in either order.
        /// </summary>
        private int CompareCardID(PackOpen.ObtainItemInfo a, PackOpen.ObtainItemInfo b)
        {
            return a.CardID - b.CardID;
        }
    }

}
