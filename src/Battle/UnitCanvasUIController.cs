/*
 * Per-unit canvas UI that finds its child widgets in Awake and forwards BP, level, element, summon
 * and effect updates to them. UpdateSpEffectIcon reduces the unit's effect list to one buff,
 * debuff or combined icon and reads Unit.Info, so SetUnit has to be called first. The
 * attack-or-pullout panel and the block effect are started through the OnEntry methods with a
 * callback that runs when their animation ends.
 */
#pragma warning disable 219
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;
using Server = Battle.Server;

namespace Battle
{
    public class UnitCanvasUIController : MonoBehaviour
    {
        /// <summary>
        /// Null until SetUnit is called.
        /// </summary>
        public Unit Unit { get; private set; }

        private UnitBpViewController bpViewController;

        private UnitLevelViewController levelViewController;

        private Image summonsBuzzIcon;

        private Image bufIcon;

        private GameObject bpFrame;

        private Image lvFrame;

        /// <summary>
        /// SubInfoUnitUISpEffectIcons hides this frame while its icons are open and shows it again
        /// on Close.
        /// </summary>
        public GameObject BpFrame
        {
            get
            {
                return bpFrame;
            }
        }

        private UnitUIBlockAnimation blockEffect;

        /// <summary>
        /// ブロック後の攻撃or撤退UI.
        /// </summary>
        private UnitUIAttackOrPullout m_UIAttackOrPullout;

        public UnitUIAttackOrPullout UIAttackOrPullout
        {
            get
            {
                return m_UIAttackOrPullout;
            }
        }

        private SubInfoUnitUISpEffectIcons m_SpEffectIcon;


        public SubInfoUnitUISpEffectIcons SpEffectIcon
        {
            get
            {
                return m_SpEffectIcon;
            }
        }

        /// <summary>
        /// Indexed by BufState, so its order must match that enum. The None entry is never looked
        /// up, because UpdateSpEffectIcon returns before reaching the lookup when there is no buff
        /// or debuff.
        /// </summary>
        private static readonly string[] TexName_BufIcon = new string[]
        {
            "icon_summonedturn",
            "battleIcon_buf",
            "battleIcon_debuf",
            "battleIcon_bufdebuf",
        };

        private enum BufState
        {
            None = 0,

            Buf,

            Debuf,

            Both,

            Num,
        };

        private static readonly string ObjPath_SummonsBuzz = "icon_summoned";

        private static readonly string ObjPath_BufIcon = "BattleIcons/icon_buf";

        private static readonly string ObjPath_AttackOrPullout = "AttackOrPullout";

        private static readonly string ObjPath_SpIcons = "SpIcons";

        private static readonly string ObjPath_BPFrame = "Lv_BP";

        private static readonly string ObjPath_LvFrame = "Lv_BP/Lvframe";

        private static readonly string ObjPath_Block = "effect_Block";

        void Awake()
        {
            bpViewController = GetComponentInChildren<UnitBpViewController>();

            levelViewController = GetComponentInChildren<UnitLevelViewController>();

            summonsBuzzIcon = transform.FindChild(ObjPath_SummonsBuzz).GetComponent<Image>();

            bufIcon = transform.FindChild(ObjPath_BufIcon).GetComponent<Image>();

            bpFrame = transform.FindChild(ObjPath_BPFrame).gameObject;

            lvFrame = transform.FindChild(ObjPath_LvFrame).GetComponent<Image>();

            blockEffect = transform.FindChild(ObjPath_Block).GetComponent<UnitUIBlockAnimation>();

            m_UIAttackOrPullout = transform.FindChild(ObjPath_AttackOrPullout).SafeGetComponent<UnitUIAttackOrPullout>();

            m_SpEffectIcon = transform.FindChild(ObjPath_SpIcons).SafeGetComponent<SubInfoUnitUISpEffectIcons>();
        }

        public void SetUnit(Unit unit)
        {
            Unit = unit;
        }

        public void UpdateElement(Alralin.Modules.StaticData.Types.CardColor element)
        {
            lvFrame.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetUnitLvElementSprite(element);
        }

        public void UpdateBp(int bp)
        {
            bpViewController.UpdateBp(bp);
        }

        public void UpdateBpColor(UnitBpViewController.EBpColor color)
        {
            bpViewController.UpdateBpColor(color);
        }

        public void UpdateLevel(int lv)
        {
            levelViewController.UpdateLevel(lv);
        }

        public void UpdateSummonsBuzzIcon(bool active)
        {
            summonsBuzzIcon.gameObject.SetActive(active);
        }

        /// <summary>
        /// Scans the effect list for at least one buff label and one debuff label, stopping early
        /// once both are found. An empty list leaves both false.
        /// </summary>
        public void UpdateSpEffectIcon(List<BaseUnitSpEffect> list)
        {
            bool IsBufEffect = false;
            bool IsDeBufEffect = false;

            int count = list.Count;
            for (int i = 0; i < count; ++i)
            {
                if (IsBufEffect == false)
                {
                    // 配置したバフアイコンがあれば表示
                    if (Server.ServerUnitLabelDefine.BufEffects.Contains(list[i].Label))
                    {
                        IsBufEffect = true;
                    }
                }

                if (IsDeBufEffect == false)
                {
                    // デバフアイコンがあれば表示
                    if (Server.ServerUnitLabelDefine.DeBufEffects.Contains(list[i].Label))
                    {
                        IsDeBufEffect = true;
                    }
                }

                // 2つ見つかれば抜ける
                if (IsBufEffect && IsDeBufEffect) 
                {
                    break;
                }
            }

            // A field ability counts as a buff even when the list holds no buff label.
            if (this.Unit.Info.IsHaveFieldAbility())
            {
                IsBufEffect = true;
            }

            // どちらも無ければ非アクティブにして抜ける
            if (IsBufEffect == false && IsDeBufEffect == false)
            {
                bufIcon.gameObject.SetActive(false);
                return;
            }

            // Example: one buff label and one debuff label give Both, which picks
            // "battleIcon_bufdebuf". A field ability alone gives Buf, which picks
            // "battleIcon_buf".
            BufState state = BufState.None;
            if (IsBufEffect && IsDeBufEffect)
            {
                state = BufState.Both;
            }
            else
            {
                if (IsBufEffect)
                {
                    state = BufState.Buf;
                }
                else
                {
                    if (IsDeBufEffect)
                    {
                        state = BufState.Debuf;
                    }
                }
            }

            bufIcon.gameObject.SetActive(true);
            bufIcon.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetSprite(AtlasSpritesManager.AtlasType.Battle_00, TexName_BufIcon[(int)state]);
        }

        public void OnRelease()
        {
            m_UIAttackOrPullout.OnRelease();
        }

        public void OnEntryAttack(UnityEngine.Events.UnityAction callback)
        {
            // Attack is shown with the panel's move-up entry animation, and evacuation below with
            // the move-down one.
            m_UIAttackOrPullout.OnEntryMoveUp(callback);
        }

        public void OnEntryEvacuation(UnityEngine.Events.UnityAction callback)
        {
            m_UIAttackOrPullout.OnEntryMoveDown(callback);
        }

        public void OnEntryBlock(UnityEngine.Events.UnityAction callback)
        {
            blockEffect.Set(callback);
        }
    }

}
