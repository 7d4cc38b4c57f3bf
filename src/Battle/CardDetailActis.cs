/*
 * Pop-up that explains a unit's special-effect icon. Open runs Init once to cache the animator,
 * rect and child text, shows the object, sets the text from ExplainText by label and plays the In
 * animation. Close plays the Out animation, and Update hides the object once that finishes; Hide
 * hides it at once.
 */
using Battle.Server;
using General;
using UnityEngine;

namespace Battle
{
    public class CardDetailActis : MonoBehaviour
    {
        /// <summary>
        /// Indexed directly by the label's integer value, so entry order must follow the label
        /// values; a value past the last entry throws IndexOutOfRangeException.
        /// </summary>
        static readonly string[] ExplainText = new string[]
        {
			//1
			"フィールドにいる間永続的に効果を発揮し続けます。\n(ユニットによって様々な効果があります)",
            "対戦相手のユニットと戦闘して勝利した時、\n対戦相手にライフダメージを与えます。",
            "ダミー",
            "ダミー",
			//5
			"ダミー",
            "このアイコンがついたユニットは、\nブロックすることができません。",
            "すべての効果によって選ばれません。\n(フィールド全体に影響する効果は受けます)",
            "対戦相手の効果によって行動権を消費しません。\n(自身の効果では行動権を消費します)",
            "指定CP以上のユニットにブロックされません。",
			//10
			"ターン開始時に行動権が回復しません。",
            "このアイコンがついたユニットは、\n可能であればブロックしなければなりません。",
            "自身のBP未満のダメージを受けません。",
            "ダメージを受けません。",
            "対戦相手の効果によって手札に戻りません。\n(自身の効果では手札に戻ります)",
			//15
			"ダミー",
            "ダミー",
            "ダミー",
            "このアイコンがついたユニットをコントロールする\nプレイヤーのターン終了時に行動権が回復します。",
            "対戦相手の効果によってダメージを受けません。\n(自身の効果ではダメージを受けます)",
			//20
			"そのユニットが持っている効果を発動することができません。\n(付与された能力であっても発動できません)",
            "対戦相手の効果によって消滅しません。",
            "対戦相手の効果によって破壊されません。\n(ダメージや戦闘では破壊されます)",
            "このアイコンがついたユニットは、\nアタックすることができません。",
            "このアイコンがついたユニットは、\n進化することができません。",
			//25
			"対戦相手がユニットを選ぶとき、\n可能ならばこのユニットを選ばなければなりません。",
		};

        enum Anim
        {
            Wait,
            In,
            Out,

            Num,
        }

        Anim m_AnimState;
        Animator m_Anim;
        RectTransform m_Rect;
        static readonly string ObjPath_Text = "text_actis";
        UnityEngine.UI.Text m_Text;
        static readonly int AnimHash_In = Animator.StringToHash("ActisWindowLong_In");
        static readonly int AnimHash_Out = Animator.StringToHash("ActisWindowLong_Out");
        private bool m_IsInit; // 初期化処理が走ったかのフラグ

        void Init()
        {
            m_IsInit = true;
            m_AnimState = Anim.Wait;
            m_Anim = transform.SafeGetComponent<Animator>();
            m_Rect = transform.SafeGetComponent<RectTransform>();
            m_Text = transform.FindChild(ObjPath_Text).SafeGetComponent<UnityEngine.UI.Text>();
        }

        void Update()
        {
            // 消えていくアニメーション
            if (m_AnimState == Anim.Out && m_Anim.IsAnimationEnd(0))
            {
                Hide();
            }
        }

        public void Open(ServerUnitLabelDefine.SpEffectLabel label, RectTransform icon)
        {
            // Init runs once, on the first Open, and caches the components that Close and Update
            // use later.
            if (!m_IsInit)
            {
                Init();
            }

            gameObject.SetActive(true);

            m_Text.text = ExplainText[(int)label];
            m_Rect.transform.SetPositionY(icon.transform.position.y);

            m_Anim.Play(AnimHash_In);
            m_AnimState = Anim.In;
        }

        public void Close()
        {
            // The object stays visible until Update sees the Out animation end on layer 0 and
            // calls Hide.
            m_AnimState = Anim.Out;
            m_Anim.Play(AnimHash_Out);
        }

        public void Hide()
        {
            m_AnimState = Anim.Wait;
            gameObject.SetActive(false);
        }
    }
}
