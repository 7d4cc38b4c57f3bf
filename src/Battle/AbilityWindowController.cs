/*
 * Shows a window for an activated ability. SetWindow fills in the name and effect text, and for a
 * played card it slides in a large card image with a trigger or intercept banner. DispEffect then
 * spawns an effect on the board unit and picks how the window's end is detected. Update calls the
 * chosen check each frame: AnimEnd when an effect object was spawned, or TimerEnd, which counts to
 * 1.5 seconds, otherwise. When the check passes, End sets the flag that IsEnd reports and, if
 * auto-hide was requested, Hide turns off the window and the effect. Awake must cache the child
 * references before SetWindow runs.
 */
using UnityEngine;
using System.Collections;
using Alralin.Modules.StaticData.Types;
using UnityEngine.UI;
using UniRx;

namespace Battle
{
    /// <summary>
    /// アビリティ画面のコントローラー
    /// </summary>
    public class AbilityWindowController : MonoBehaviour
    {
        //ネームテキストのパス
        private static readonly string ObjPath_Name = "abilityname/text_abilityname";

        //インフォテキストのパス
        private static readonly string ObjPath_Info = "abilityinfo/text_abilityinfo";

        //傍点テキストのパス
        private static readonly string ObjPath_EffText = "texteffect_move/texteffect";

        //ベーステキストのパス
        private static readonly string ObjPath_Eff = ObjPath_EffText + "/eftext";

        //テキスト上のテキストのパス
        private static readonly string ObjPath_EffAdd = ObjPath_EffText + "/eftext_add";

        //カードのパス
        private static readonly string ObjPath_Card = "cardlarge";

        //インターセプトテキストのリソース
        private static readonly string ResPath_TexIntercept = "eftext_interceptdrive";

        //トリガーテキストのリソース
        private static readonly string ResPath_TexTrigger = "eftext_triggerdrive";

        //乗算テキストのリソース
        private static readonly string ResPath_TexAdd = "_add";

        //ループハッシュ
        private static readonly int AnimHash_Loop = Animator.StringToHash("AbilityInfo_Loop");

        //テキストベース画像
        private Image m_EffText;
        //乗算テキスト画像
        private Image m_EffTextAdd;
        //カード画像
        private BattleCardImage m_Image;
        //ネームテキスト
        private Text m_NameText;
        //インフォテキスト
        private Text m_InfoText;
        //テキスト演出オブジェクト
        private Transform m_EffectText;
        //カードのアニメーション開始位置
        private static readonly Vector2[] StartPos = {
        new Vector2(740,-160),
        new Vector2(-790,330),
        new Vector2(0,-350)
    };
        //カードBaseの位置
        private Vector2 m_BaseCardPos;
        //テキストBaseの位置
        private Vector2 m_BaseTextPos;
        //表示が終わったか
        private bool m_IsEnd = false;

        //カウント
        private float m_Timer = 0;
        //どれだけ表示するか
        private float m_ViewTime = 0;
        //表示時間(秒
        private static readonly float ViewTime = 1.5f;
        //アニメーションが開始する時間
        private static readonly float MoveTime = 0.15f;

        //エフェクトのゲームオブジェクト
        private GameObject m_Effect = null;
        //エフェクトのアニメーション
        private Animator m_EffAnim = null;

        //カード情報(表示すべきボード側)
        private Unit m_Unit = null;

        //アビリティ画面終了の判定(硬直時間とか、ユニットが死んだかとか)
        private delegate bool IsEndCheck();
        /// <summary>
        /// DispEffect assigns this check, and SetWindow and Hide clear it. While it is null, Update
        /// does nothing, so the window never reports an end.
        /// </summary>
        private IsEndCheck IsEndFunc = null;

        //終了時にウインドウを消すかどうか
        private bool m_IsEndHideUI = false;

        private void Awake()
        {
            // Each path must exist under this transform, because the component lookups run
            // directly on the found child.
            m_NameText = transform.FindChild(ObjPath_Name).GetComponent<Text>();
            m_InfoText = transform.FindChild(ObjPath_Info).GetComponent<Text>();
            m_EffectText = transform.FindChild(ObjPath_EffText);
            m_EffText = transform.FindChild(ObjPath_Eff).GetComponent<Image>();
            m_EffTextAdd = transform.FindChild(ObjPath_EffAdd).GetComponent<Image>();
            m_Image = transform.FindChild(ObjPath_Card).GetComponent<BattleCardImage>();
            // The base positions are read once from the prefab layout. Later ±250 offsets are
            // therefore always relative to the designed positions, not to wherever the card was
            // left by the previous window.
            m_BaseCardPos = m_Image.GetComponent<RectTransform>().anchoredPosition;
            m_BaseTextPos = m_EffText.GetComponent<RectTransform>().anchoredPosition;
        }

        //使用側の判定用(時間終了判定)
        private bool TimerEnd()
        {
            //時間になったら終了判定扱い
            if (m_Timer <= m_ViewTime)
            {
                // The timer only grows while it is at or below the view time, so it stops just
                // past 1.5 instead of counting forever. At 60 fps, about 90 frames reach the
                // limit.
                m_Timer += Time.deltaTime;
            }
            if (m_Timer >= m_ViewTime)
            {
                return true;
            }
            return false;
        }

        //使用側の判定用(アニメ終了判定)
        private bool AnimEnd()
        {
            // Uses the Animator taken from the spawned effect in DispEffect.
            if (m_EffAnim.IsAnimationEnd())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 表示するアビリティの情報を設定
        /// </summary>
        /// <param name="ability">アビリティ情報</param>
        /// <param name="cardInfo">カードの情報</param>
        /// <param name="unitIndex">ユニットのindex</param>
        /// <param name="isSelf">自分か相手か</param>
        /// <param name="IsEndHideUI">表示終了時にウインドウを消すかどうか。(falseの場合、別途Hide関数を呼んでね)</param>
        public void SetWindow(AbilityInfo ability, CardInfo cardInfo, int unitIndex, bool isSelf, bool IsEndHideUI = true)
        {
            // These resets let one window be reused for back-to-back abilities. IsEnd reads false
            // again until the new end check passes.
            m_IsEnd = false;
            m_IsEndHideUI = IsEndHideUI;
            m_Timer = 0;
            m_ViewTime = ViewTime;
            // The previous ability's check and animator are dropped here. DispEffect sets new ones
            // at the end of this method.
            IsEndFunc = null;
            m_EffAnim = null;
            gameObject.SetActive(true);
            m_NameText.text = ability.DispName;
            m_InfoText.text = ability.EfficacyText;

            //非表示にしないなら表示を続ける
            if (m_IsEndHideUI == false)
            {
                // When the caller hides the window itself, the loop animation keeps it visible
                // past the end check.
                GetComponent<Animator>().Play(AnimHash_Loop);
            }

            //カードがプレイされたらカードのイメージを表示
            if (unitIndex == -1 && cardInfo != null)
            {
                m_Image.gameObject.SetActive(true);
                m_EffectText.gameObject.SetActive(true);

                //トリガーかインターセプトでカードのイメージを入れ替える
                if (cardInfo.BaseCardInfo.Category == CardCategory.Trigger)
                {
                    // Only the Trigger category uses the trigger banner, and every other category
                    // gets the intercept banner. The overlay sprite name is the base name plus
                    // "_add", for example "eftext_triggerdrive_add".
                    m_EffText.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetSprite(AtlasSpritesManager.AtlasType.Battle_00, ResPath_TexTrigger);
                    m_EffTextAdd.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetSprite(AtlasSpritesManager.AtlasType.Battle_00, ResPath_TexTrigger + ResPath_TexAdd);
                    BattleSEManager.Instance.Play(BattleSEManager.CueId.kCardEffectTrigger);
                }
                else
                {
                    m_EffText.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetSprite(AtlasSpritesManager.AtlasType.Battle_00, ResPath_TexIntercept);
                    m_EffTextAdd.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetSprite(AtlasSpritesManager.AtlasType.Battle_00, ResPath_TexIntercept + ResPath_TexAdd);
                    BattleSEManager.Instance.Play(BattleSEManager.CueId.kCardEffectIntercept);
                }

                m_Image.Initialize(cardInfo);

                //自分か相手かで表示位置を変える為の左右計算
                Vector2 direction = Vector2.zero;
                // Your own card is shifted 250 to the right of the base position and the
                // opponent's card 250 to the left.
                if (isSelf == true)
                {
                    direction.x += 250;
                }
                else
                {
                    direction.x += -250;
                }

                //カード移動前基本位置
                Vector2 destination = m_BaseCardPos + direction;

                //隠蔽ゾーン位置でアニメーション開始位置を補正して設定
                int startNo = isSelf == true ? 0 : 1;

                //自身が隠蔽ゾーンで大表示なら開始位置を下に変更
                if (isSelf == true && SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.TriggerZone.ViewType == TriggerZoneViewType.Large)
                    startNo = 2;

                // The card starts at its entry point with zero scale, so CardAnimation both moves
                // it and grows it into view.
                m_Image.GetComponent<RectTransform>().anchoredPosition = StartPos[startNo];
                m_Image.transform.localScale = new Vector3(0, 0, 0);

                //テキストの位置
                m_EffectText.GetComponent<RectTransform>().anchoredPosition = m_BaseTextPos + direction;

                //移動演出
                StartCoroutine(CardAnimation(destination));
            }
            else
            {
                // For unit abilities, the card image and banner from a previous window are hidden.
                m_Image.gameObject.SetActive(false);
                m_EffectText.gameObject.SetActive(false);
            }

            //エフェクトを発動
            DispEffect(ability, unitIndex, isSelf);
        }

        //ユニット周辺にエフェクトを発生させる処理
        private void DispEffect(AbilityInfo ability, int unitIndex, bool isSelf)
        {
            // A unit is looked up only for a real index, on the side chosen by isSelf. Played
            // cards leave m_Unit null, so they end by timer.
            m_Unit = null;
            PlayerController player = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(isSelf);
            if (unitIndex != -1)
            {
                m_Unit = player.Field.GetUnitControllerFromIndex(unitIndex);
            }
            bool isHolo = false;
            m_Effect = null;
            if (m_Unit != null)
            {
                // Only VR and PR rarities count as holo and get the floating card direction added
                // to the effect.
                isHolo = m_Unit.CardInfo.Rarity == CardRarity.VR || m_Unit.CardInfo.Rarity == CardRarity.PR;

                //SRとVR,PRで演出を変える
                BattleEffectManager.Effect effType = BattleEffectManager.Effect.Ability;
                // The effect is placed at the unit's position, moved one unit toward negative z.
                m_Effect = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(effType, m_Unit.transform.position + Vector3.back);
                if (isHolo == true)
                {
                    // The existing component is reused or one is added. Its gameObject is the
                    // effect itself, which stays hidden until SetCard invokes the callback that
                    // reactivates it.
                    var compo = m_Effect.GetComponent<AbilityFloatDirectionController>();
                    if (compo == null)
                    {
                        compo = m_Effect.AddComponent<AbilityFloatDirectionController>();
                    }
                    compo.gameObject.SetActive(false);
                    compo.SetCard(m_Unit.CardInfo, () => { compo.gameObject.SetActive(true); });
                }

                m_Unit.PlayVoiceAbilityInvoke(ability);
            }

            // With a spawned effect, the window ends when the effect's animation ends; otherwise
            // it waits out m_ViewTime.
            if (m_Effect != null)
            {
                //エフェクトがあったらアニメーション情報を取得して、アニメーションの終了で判定するようにする
                m_EffAnim = m_Effect.transform.GetComponentInChildren<Animator>();
                IsEndFunc = AnimEnd;
            }
            else
            {
                IsEndFunc = TimerEnd;
            }

            // The ability SE plays in every case, on top of the trigger or intercept SE from
            // SetWindow.
            BattleSEManager.Instance.Play(BattleSEManager.CueId.kCardEffectAbility);
        }

        //移動演出のアニメーション
        private IEnumerator CardAnimation(Vector2 targetPos)
        {
            // Move and scale run in parallel for MoveTime (0.15 s) each, and this coroutine
            // finishes when both have completed.
            yield return Observable.Merge(
                Observable.FromCoroutine(() => TransformCoroutines.MoveUI(m_Image.GetComponent<RectTransform>(), targetPos, MoveTime)),
                Observable.FromCoroutine(() => TransformCoroutines.Scale(m_Image.GetComponent<RectTransform>(), Vector3.one, MoveTime))
            ).StartAsCoroutine();
        }

        /// <summary>
        /// 表示終了
        /// </summary>
        private void End()
        {
            m_IsEnd = true;

            if (m_IsEndHideUI == true)
            {
                // Without auto-hide, the window stays up and IsEndFunc stays set until the caller
                // calls Hide.
                Hide();
            }
        }

        /// <summary>
        /// アビリティウインドウを非表示に
        /// </summary>
        public void Hide()
        {
            // Deactivating the object stops Update from polling and stops CardAnimation. The end
            // check is cleared as well.
            gameObject.SetActive(false);
            IsEndFunc = null;
            if (m_Effect != null)
            {
                m_Effect.SetActive(false);
                m_EffAnim = null;
            }
        }

        //表示終了判定
        public bool IsEnd()
        {
            // Stays true from End until the next SetWindow resets it.
            return m_IsEnd;
        }

        //active切り替え処理も含む
        private void Update()
        {
            // The check runs every frame while set. Without auto-hide, End repeats on each frame
            // until Hide clears IsEndFunc.
            if (IsEndFunc != null && IsEndFunc() == true)
            {
                End();
            }
        }
    }
}
