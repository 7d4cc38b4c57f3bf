/*
 * A singleton that loads four battle UI texture atlases through TextureAtlasManager and then hands
 * out sprites from them by key. Load walks AtlasType in order and waits for each atlas before
 * starting the next; then it marks the state End and invokes the callback. Init records, for each
 * SpriteType, which atlas it reads and which name table it uses. GetSprite(SpriteType, int)
 * indexes that table with an enum value cast to int and asks TextureAtlasManager for the already
 * loaded sprite. Number sprites come as ten-element arrays per NumberType and are built on first
 * access, so lookups should wait until IsLoadEnd returns true.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

using UniRx;
using General;
using Alralin.Modules.StaticData.Types;
using Battle;
using Battle.Server;

namespace Battle
{
    /////////////////////////////////////////////////
    /// @brief UIで使うアトラスのスプライト
    /////////////////////////////////////////////////
    public class AtlasSpritesManager : SingletonMonoBehaviour<AtlasSpritesManager>
    {

        /// <summary>
        /// Per atlas, element 0 is the texture path and element 1 a sprite name; Load passes both
        /// to LoadSpriteAsObservable.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<AtlasType, string[]> Path = new System.Collections.Generic.Dictionary<AtlasType, string[]>()
        {
            { AtlasType.Battle_00, new string[]{ "Textures/Battle/UI/atlas_battleUI_00/atlas_battleUI_00.png", "cardtype_unit" } },
            { AtlasType.Battle_01, new string[]{ "Textures/Battle/UI/atlas_battleUI_01/atlas_battleUI_01.png", "BPtx_BPdown" } },
            { AtlasType.Battle_02, new string[]{ "Textures/Battle/UI/atlas_battleUI_02/atlas_battleUI_02.png", "battleicon_01" } },
            { AtlasType.Battle_03, new string[]{ "Textures/Battle/UI/atlas_battleUI_03/atlas_battleUI_03.png", "CP_r" } },
        };
        /// <summary>
        /// Used by GetAtlasPath for every lookup. It repeats the paths held in Path[...][0], which
        /// Load uses, so an edit to one table should be mirrored in the other.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<AtlasType, string> TextureName = new System.Collections.Generic.Dictionary<AtlasType, string>()
        {
            { AtlasType.Battle_00, "Textures/Battle/UI/atlas_battleUI_00/atlas_battleUI_00.png" },
            { AtlasType.Battle_01, "Textures/Battle/UI/atlas_battleUI_01/atlas_battleUI_01.png" },
            { AtlasType.Battle_02, "Textures/Battle/UI/atlas_battleUI_02/atlas_battleUI_02.png" },
            { AtlasType.Battle_03, "Textures/Battle/UI/atlas_battleUI_03/atlas_battleUI_03.png" },
        };

        //------------------------------------------------------------
        // Enum
        //------------------------------------------------------------
        public enum NumberType
        {
            /// <summary>
            /// GetSprites indexes NumberNames with (int)type, so members must stay in the same
            /// order as that array and start at 0.
            /// </summary>
            Common = 0,    // 通常テキストの数字
            CP,            // Cp表示
            Digital,       // デジタル時計のような、常に数字3桁表示
            Small,
            FirstColor,
            SecondColor,
            UnitLv,
            BpUp,
            BpDown,
            /// <summary>
            /// Num only counts the members above; it has no entry in NumberNames, so
            /// GetSprites(Num) would index past the end of the nine-element array.
            /// </summary>
            Num
        }
        /// <summary>
        /// Each number style has one sprite per digit, named by appending 0 to 9 to its prefix.
        /// </summary>
        private static readonly int DigitNum = 10;

        // テクスチャの種類
        public enum AtlasType
        {
            /// <summary>
            /// Load iterates from Battle_00 up to Num with ++, so values must stay contiguous from
            /// 0, and each needs a key in both Path and TextureName.
            /// </summary>
            Battle_00 = 0,
            Battle_01 = 1,
            Battle_02 = 2,
            Battle_03 = 3,
            Num
        }

        // シーケンス
        private enum State
        {
            /// <summary>
            /// Init is 0 and so is also the value m_State holds before Load first runs.
            /// </summary>
            Init = 0,   // 待機
            Load,       // 読み込み
            End,        // 終了
        }

        /// 数字用
        /// 0～9まで画像がある
        private class NumberData
        {
            /// <summary>
            /// The sprite array starts null and is filled lazily by the Sprites getter.
            /// </summary>
            public NumberData(NumberType key, AtlasType atlas, string name)
            {
                m_Key = key;
                m_Atlas = atlas;
                m_Name = name;
                m_Sprites = null;
            }

            private NumberType m_Key;
            public NumberType Key { get { return m_Key; } }
            private AtlasType m_Atlas;
            public AtlasType Atlas { get { return m_Atlas; } }
            private string m_Name;
            public string Name { get { return m_Name; } }
            private Sprite[] m_Sprites;
            public Sprite[] Sprites
            {
                get
                {
                    // The array is built once. If it is read before the atlas has loaded, it keeps
                    // whatever GetLoadedSprite returned at that moment and is not rebuilt later.
                    if (m_Sprites == null)
                    {
                        m_Sprites = new Sprite[DigitNum];
                        for (int i = 0; i < DigitNum; i++)
                        {
                            // The name is prefix plus digit: for example, "number_cp_" with i = 7
                            // requests "number_cp_7".
                            m_Sprites[i] = TextureAtlasManager.Instance.GetLoadedSprite(GetAtlasPath(m_Atlas), m_Name + i);
                        }
                    }
                    return m_Sprites;
                }
            }
        }

        // 配列のキー
        public enum SpriteType
        {
            /// <summary>
            /// Every member must be registered in Init before GetSprite(SpriteType, int) uses it;
            /// otherwise the dictionary lookup throws KeyNotFoundException.
            /// </summary>
            HandCardCategory = 0,
            HandCardCostElement,
            HandCardLvElement,
            UnitCardLvElement,
            PlayerCP,
            BpWindow,
            DetailCpElement,
            DetailCategory,
            DetailRarity,
            DetailFamiliy,
            DetailVersion,
            DetailSpIcon,
            UnitUISpIcon,
        }
        // 数字の名前
        private static readonly NumberData[] NumberNames = new NumberData[]
        {
            new NumberData(NumberType.Common,      AtlasType.Battle_00, "number_normal_"),
            new NumberData(NumberType.CP,          AtlasType.Battle_00, "number_cp_"),
            new NumberData(NumberType.Digital,     AtlasType.Battle_00, "number_digital_"),
            new NumberData(NumberType.Small,       AtlasType.Battle_00, "number_small_"),
            new NumberData(NumberType.FirstColor,  AtlasType.Battle_00, "number_life_first_"),
            new NumberData(NumberType.SecondColor, AtlasType.Battle_00, "number_life_second_"),
            new NumberData(NumberType.UnitLv,      AtlasType.Battle_00, "number_BPtxunitLV_"),
            new NumberData(NumberType.BpUp,        AtlasType.Battle_00, "number_BPup_"),
            new NumberData(NumberType.BpDown,      AtlasType.Battle_00, "number_BPdown_"),
        };

        /// スプライトのデータ
        private class SpriteData
        {
            /// <summary>
            /// The atlas path is resolved once here, so GetSprite reads it without another
            /// dictionary lookup.
            /// </summary>
            public SpriteData(AtlasType atlasType, string[] spritesName)
            {
                this.Atlas = atlasType;
                this.TextureName = GetAtlasPath(atlasType);
                this.Sprites = spritesName;

            }
            public AtlasType Atlas { get; private set; }
            public string TextureName { get; private set; }
            public string[] Sprites { get; private set; }
        }

        //------------------------------------------------------------
        // 変数
        //------------------------------------------------------------
        private State m_State;
        /// <summary>
        /// Filled only by Init. Dictionary.Add throws on a duplicate key, so each SpriteType can be
        /// registered only once.
        /// </summary>
        private System.Collections.Generic.Dictionary<SpriteType, SpriteData> m_Sprites = new System.Collections.Generic.Dictionary<SpriteType, SpriteData>();

        // スプライト名
        private static readonly string[] HandCardCategoryName = new string[]
        {
            "cardtype_dummy",
            "cardtype_unit",
            "cardtype_evolution",
            "cardtype_trigger",
            "cardtype_dummy",
            "cardtype_intercept",
            "cardtype_joker",
            "cardtype_dummy",
        };
        /// <summary>
        /// Indexed by (int)CardColor, valid for values 0 to 5. The three colour tables that follow
        /// use the same six-slot layout, with slots 0 and 5 sharing a sprite in each.
        /// </summary>
        private static readonly string[] HandCardCostElementName = new string[]
        {
            "cardcost_i",
            "cardcost_r",
            "cardcost_y",
            "cardcost_b",
            "cardcost_g",
            "cardcost_n",
        };
        private static readonly string[] HandCardLvElementName = new string[]
        {
            "cardLV_n",
            "cardLV_r",
            "cardLV_y",
            "cardLV_b",
            "cardLV_g",
            "cardLV_n",
        };
        /// <summary>
        /// Slots 0, 1 and 5 all resolve to "unitBP_r".
        /// </summary>
        private static readonly string[] UnitCardLvElementName = new string[]
        {
            "unitBP_r",
            "unitBP_r",
            "unitBP_y",
            "unitBP_b",
            "unitBP_g",
            "unitBP_r",
        };
        /// <summary>
        /// GetPlayerCP depends on this order: 0 normal filled, 1 normal empty, 2 big filled, 3 big
        /// empty.
        /// </summary>
        private static readonly string[] PlayerCP = new string[]
        {
            "CPgauge",
            "CPgauge_empty",
            "CPgauge_big",
            "CPgauge_big_empty",
        };
        /// <summary>
        /// Indexed by (int)BpInfoController.EWindowType, so its order must follow that enum.
        /// </summary>
        private static readonly string[] BpWindowName = new string[]
        {
            "BPtx_BPdown",
            "BPtx_BPup",
            "BPtx_clockdown",
            "BPtx_clockup",
            "BPtx_overclock",
        };

        // カード詳細用
        private static readonly string[] DetailCpElement = new string[]
        {
            "CP_n",
            "CP_r",
            "CP_y",
            "CP_b",
            "CP_g",
            "CP_n",
        };
        /// <summary>
        /// Indexed by (int)CardCategory with the same eight slots as HandCardCategoryName; several
        /// slots share category_1 or category_6.
        /// </summary>
        private static readonly string[] DetailCategory = new string[]
        {
            "category_1",      // TypeNone
            "category_1",      // TypeTemporary
            "category_2",      // TypeUnit
            "category_3",      // TypeTrigger
            "category_1",      // TypeBlank
            "category_5",      // TypeIntercept
            "category_6",      // TypeJoker
            "category_6",      // DecknotUse
        };
        /// <summary>
        /// Indexed by (int)CardRarity across ten slots; slots 0, 1, 6, 7 and 8 all map to rarity_1.
        /// </summary>
        private static readonly string[] DetailRarity = new string[]
        {
            "rarity_1",
            "rarity_1",
            "rarity_2",
            "rarity_3",
            "rarity_4",
            "rarity_5",
            "rarity_1",
            "rarity_1",
            "rarity_1",
            "rarity_9",
        };
        /// <summary>
        /// Indexed by (int)CardRace across 26 slots; the last three carry no sprite name.
        /// </summary>
        private static readonly string[] DetailFamiliy = new string[]
        {
            "family_1",
            "family_1",
            "family_2",
            "family_3",
            "family_4",
            "family_5",
            "family_6",
            "family_7",
            "family_8",
            "family_9",
            "family_10",
            "family_11",
            "family_12",
            "family_13",
            "family_14",
            "family_15",
            "family_16",
            "family_17",
            "family_18",
            "family_19",
            "family_20",
            "family_21",
            "family_22",
            string.Empty,         // モブ属
            string.Empty,         // ラスボス属
            string.Empty,         // 陣形_赤色束
        };
        /// <summary>
        /// Indexed by a plain int rather than an enum; 0 and 1 both map to v_1, and values above 15
        /// fall outside the array.
        /// </summary>
        private static readonly string[] DetailVersion = new string[]
        {
            "v_1",
            "v_1",
            "v_2",
            "v_3",
            "v_4",
            "v_5",
            "v_6",
            "v_7",
            "v_8",
            "v_9",
            "v_10",
            "v_11",
            "v_12",
            "v_13",
            "v_14",
            "v_15",
        };
        /// <summary>
        /// Indexed by (int)ServerUnitLabelDefine.SpEffectLabel across 25 slots. Init reads these
        /// names from the Battle_02 atlas.
        /// </summary>
        private static readonly string[] DetailSpIcon = new string[]
        {
            "battleicon_04",    // 戦闘しないが攻撃できる
            "battleicon_01",    // 射撃
            "battleicon_00",    // (ダミー)
            "battleicon_00",    // (ダミー)
            "battleicon_00",    // (ダミー)
            "battleicon_17",    // 味方いないとき強くなる
            "battleicon_05",    // 現在HPが1以下で強くなる
            "battleicon_02",    // ランサー
            "battleicon_09",    // 援護と戦闘ダメージ計算しない
            "battleicon_06",    // 被覆
            "battleicon_13",    // 被覆が効かない
            "battleicon_10",    // フォーエバー・ワン
            "battleicon_07",    // アイアン・フェイス
            "battleicon_03",    // アギト
            "battleicon_00",    // (ダミー)
            "battleicon_00",    // (ダミー)
            "battleicon_00",    // (ダミー)
            "battleicon_08",    // 戦闘時にPWが上がる
            "battleicon_11",    // Lvによって誰も攻撃できない
            "battleicon_12",    // 所持アイテムで強くなる
            "battleicon_14",    // ターンエンド時に破壊
            "battleicon_15",    // 戦闘終了時に死ぬ
            "battleicon_16",    // ターン終了時アイテム破壊
            "battleicon_18",    // 相手がアイテムで強くなってたら負ける
            "battleicon_19",    // アイテム不所持なら破壊
        };
        /// <summary>
        /// Holds the same names as DetailSpIcon, but Init reads them from Battle_00, so the same
        /// name resolves in a different atlas.
        /// </summary>
        private static readonly string[] UnitUISpIcon = new string[]
        {
            "battleicon_04",    // 戦闘しないが攻撃できる
            "battleicon_01",    // 射撃
            "battleicon_00",    // (ダミー)
            "battleicon_00",    // (ダミー)
            "battleicon_00",    // (ダミー)
            "battleicon_17",    // 味方いないとき強くなる
            "battleicon_05",    // 現在HPが1以下で強くなる
            "battleicon_02",    // ランサー
            "battleicon_09",    // 援護と戦闘ダメージ計算しない
            "battleicon_06",    // 被覆
            "battleicon_13",    // 被覆が効かない
            "battleicon_10",    // フォーエバー・ワン
            "battleicon_07",    // アイアン・フェイス
            "battleicon_03",    // アギト
            "battleicon_00",    // (ダミー)
            "battleicon_00",    // (ダミー)
            "battleicon_00",    // (ダミー)
            "battleicon_08",    // 戦闘時にPWが上がる
            "battleicon_11",    // Lvによって誰も攻撃できない
            "battleicon_12",    // 所持アイテムで強くなる
            "battleicon_14",    // ターンエンド時に破壊
            "battleicon_15",    // 戦闘終了時に死ぬ
            "battleicon_16",    // ターン終了時アイテム破壊
            "battleicon_18",    // 相手がアイテムで強くなってたら負ける
            "battleicon_19",    // アイテム不所持なら破壊
        };

        //------------------------------------------------------------
        // パブリック関数
        //------------------------------------------------------------
        // ロード
        public IEnumerator Load(UnityAction callBack)
        {
            // Set before the first yield so that IsLoadEnd reports false for the whole time
            // loading is in progress.
            m_State = State.Load;

            for (AtlasType i = AtlasType.Battle_00; i < AtlasType.Num; i++)
            {
                // StartAsCoroutine turns the UniRx observable into a yield instruction. Each atlas
                // therefore finishes loading before the next begins.
                yield return TextureAtlasManager.Instance.LoadSpriteAsObservable(Path[i][0], Path[i][1]).StartAsCoroutine();
            }

            // Reached only after all four atlases have loaded; getters called earlier may get
            // missing sprites.
            m_State = State.End;

            // The callback is optional and runs after the state has already become End.
            if (callBack != null)
            {
                callBack();
            }

            yield break;
        }
        // ロードが終わっているか
        public bool IsLoadEnd()
        {
            return (m_State == State.End);
        }
        // 初期化
        protected override void Init()
        {
            // Registers each SpriteType with its atlas and name table; the GetSprite overload that
            // takes a SpriteType fails for any key missing here.
            m_Sprites.Add(SpriteType.HandCardCategory,    new SpriteData(AtlasType.Battle_00, HandCardCategoryName));
            m_Sprites.Add(SpriteType.HandCardCostElement, new SpriteData(AtlasType.Battle_00, HandCardCostElementName));
            m_Sprites.Add(SpriteType.HandCardLvElement,   new SpriteData(AtlasType.Battle_00, HandCardLvElementName));
            m_Sprites.Add(SpriteType.UnitCardLvElement,   new SpriteData(AtlasType.Battle_00, UnitCardLvElementName));
            m_Sprites.Add(SpriteType.PlayerCP,            new SpriteData(AtlasType.Battle_00, PlayerCP));
            // BpWindow is the only entry that reads from Battle_01.
            m_Sprites.Add(SpriteType.BpWindow,            new SpriteData(AtlasType.Battle_01, BpWindowName));
            // カード詳細用
            m_Sprites.Add(SpriteType.DetailCpElement,     new SpriteData(AtlasType.Battle_03, DetailCpElement));
            m_Sprites.Add(SpriteType.DetailCategory,      new SpriteData(AtlasType.Battle_03, DetailCategory));
            m_Sprites.Add(SpriteType.DetailRarity,        new SpriteData(AtlasType.Battle_03, DetailRarity));
            m_Sprites.Add(SpriteType.DetailFamiliy,       new SpriteData(AtlasType.Battle_03, DetailFamiliy));
            m_Sprites.Add(SpriteType.DetailVersion,       new SpriteData(AtlasType.Battle_03, DetailVersion));
            m_Sprites.Add(SpriteType.DetailSpIcon,        new SpriteData(AtlasType.Battle_02, DetailSpIcon));
            m_Sprites.Add(SpriteType.UnitUISpIcon,        new SpriteData(AtlasType.Battle_00, UnitUISpIcon));
        }

        // 取得
        public Sprite GetSprite(AtlasType type, string textureName)
        {
            // Skips the name tables and looks up any sprite by its literal name in the given
            // atlas.
            return TextureAtlasManager.Instance.GetLoadedSprite(GetAtlasPath(type), textureName);
        }
        public Sprite GetSprite(SpriteType type, int value)
        {
            // For example, GetSprite(SpriteType.PlayerCP, 2) resolves to the Battle_00 path and
            // the name "CPgauge_big". A value outside the table's bounds throws
            // IndexOutOfRangeException.
            return TextureAtlasManager.Instance.GetLoadedSprite(m_Sprites[type].TextureName, m_Sprites[type].Sprites[value]);
        }
        private static string GetAtlasPath(AtlasType atlas)
        {
            // Throws KeyNotFoundException for AtlasType.Num, which has no entry.
            return TextureName[atlas];
        }

        // 手札カードのカテゴリ取得
        public Sprite GetHandCardCategorySprite(CardCategory category)
        {
            // The numeric value of the enum is used directly as the slot index into
            // HandCardCategoryName.
            return GetSprite(SpriteType.HandCardCategory, (int)category);
        }
        // 手札カードのコストエレメント取得
        public Sprite GetCardCostElementSprite(CardColor element)
        {
            return GetSprite(SpriteType.HandCardCostElement, (int)element);
        }
        // 手札カードのカードLvエレメント取得
        public Sprite GetCardLvElementSprite(CardColor element)
        {
            return GetSprite(SpriteType.HandCardLvElement, (int)element);
        }
        // ユニットのカードLvエレメント取得
        public Sprite GetUnitLvElementSprite(CardColor element)
        {
            return GetSprite(SpriteType.UnitCardLvElement, (int)element);
        }

        // プレイヤーのCPを取得
        public Sprite GetPlayerCP(bool isEnable, bool isLarge)
        {
            // Both branches overwrite -1, so only indices 0 to 3 reach GetSprite.
            int placeNum = -1;
            if (!isLarge)
            {
                if (isEnable) { placeNum = 0; }
                else { placeNum = 1; }
            }
            else
            {
                if (isEnable) { placeNum = 2; }
                else { placeNum = 3; }
            }

            return GetSprite(SpriteType.PlayerCP, placeNum);
        }

        // カード詳細用
        public Sprite GetDetailElement(CardColor value)
        {
            return GetSprite(SpriteType.DetailCpElement, (int)value);
        }
        public Sprite GetDetailCategory(CardCategory value)
        {
            return GetSprite(SpriteType.DetailCategory, (int)value);
        }
        public Sprite GetDetailRarity(CardRarity value)
        {
            return GetSprite(SpriteType.DetailRarity, (int)value);
        }
        public Sprite GetDetailFamily(CardRace value)
        {
            return GetSprite(SpriteType.DetailFamiliy, (int)value);
        }
        public Sprite GetDetailVersion(int value)
        {
            // The version number is passed through unchanged as the index, so it must lie between
            // 0 and 15.
            return GetSprite(SpriteType.DetailVersion, value);
        }
        public Sprite GetDetailSpEffect(ServerUnitLabelDefine.SpEffectLabel value)
        {
            return GetSprite(SpriteType.DetailSpIcon, (int)value);
        }
        public Sprite GetUnitUISpEffect(ServerUnitLabelDefine.SpEffectLabel value)
        {
            // Same index as GetDetailSpEffect, but the sprite is taken from the Battle_00 atlas.
            return GetSprite(SpriteType.UnitUISpIcon, (int)value);
        }

        // BPウィンドウ取得
        public Sprite GetBpWindow(BpInfoController.EWindowType type)
        {
            return GetSprite(SpriteType.BpWindow, (int)type);
        }

        // 数字画像取得
        public Sprite[] GetSprites(NumberType type)
        {
            // Returns the cached array itself, not a copy. NumberNames is static, so every caller
            // shares one array per NumberType.
            return NumberNames[(int)type].Sprites;
        }
    }
}
