/*
 * Runs one player's character in battle, either the local player or the opponent according to
 * m_IsSelf. Awake creates the character UI under the matching player root. LateUpdate keeps that
 * UI over the character's on-screen position. OnLpValueChange is the central path for life points:
 * on a drop it plays a warning below a threshold, shakes the camera or the opponent's objects, and
 * plays voice and sound, with a shatter effect at zero; on a rise it plays a cure sound. Each
 * change is passed on to listeners. SetCharacter loads the character texture and voice set for an
 * agent id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static Battle.BattleResource;
using UniRx;

namespace Battle
{
    /// <summary>
    /// プレイヤーのコントローラー
    /// </summary>
    public class PlayerCharacterController : MonoBehaviour
    {
        BattleDirectionController m_BattleDirection;
        private PlayerCharacterUIController m_UI;
        private Animator m_TurnIcon;
        private CharaVoiceManager m_Voice;

        /// <summary>
        /// Selects index 0 (self) or 1 (opponent) in the path tables below.
        /// </summary>
        [SerializeField]
        private bool m_IsSelf;

        //キャラクターを表示するカメラ（今回は一応のいるカメラを参照にして書き出し位置を計算している）
        private Camera m_UICamera;

        /// <summary>
        /// Starts at 0, so the first update to a positive value counts as a rise and not as damage.
        /// </summary>
        private int m_Lp;

        UnityEngine.Events.Custom.UnityEventInt onNumChange = new UnityEngine.Events.Custom.UnityEventInt();

        private List<YurasuObject> m_YurasuObject = new List<YurasuObject>();

        /// <summary>
        /// The new listener is called at once with the current value, so it starts in step.
        /// </summary>
        public void AddLpChangeListner(UnityEngine.Events.UnityAction<int> func)
        {
            onNumChange.AddListener(func);
            func.Invoke(m_Lp);
        }

        private const string kResPath_Character = "Resources/Textures/Battle/Character/";
        private const string kResPath_Texture  = "kdm_te_character_";

        /// <summary>
        /// Timing.Num means no warning window; the setters below choose which window plays when
        /// life first falls below each threshold.
        /// </summary>
        private ActisWindowController.Timing m_LpUnder5 = ActisWindowController.Timing.Num;
        public ActisWindowController.Timing SetChangeUnder5
        {
            set { m_LpUnder5 = value; }
        }
        private ActisWindowController.Timing m_LpUnder3 = ActisWindowController.Timing.Num;
        public ActisWindowController.Timing SetChangeUnder3
        {
            set { m_LpUnder3 = value; }
        }
        private ActisWindowController.Timing m_Lp1 = ActisWindowController.Timing.Num;
        public ActisWindowController.Timing SetChange1
        {
            set { m_Lp1 = value; }
        }
        
        private static readonly string[] ObjPtah_UIRoot = { "Players/Self", "Players/Opponent" };
        private static readonly string[] ObjPtah_IndicatorsCP = { "CP_zone_01/ColorChange/", "CP_zone_02/ColorChange/" };
        public bool IsSelf { 
            get { return m_IsSelf; }
        }
        void Awake()
        {
            GameObject target = BattleObjects.Get<Transform>(EObject.LayerFront).FindChild(ObjPtah_UIRoot[m_IsSelf ? 0 : 1]).gameObject;
            
            // Sibling index 0 places the character UI first under its root, so later siblings draw
            // over it.
            m_UI = UnityEx.CreateAddChild(target, ResourceManager<ERes, GameObject>.Get(ERes.UI_Character), false).GetComponent<PlayerCharacterUIController>();
            m_UI.transform.SetSiblingIndex(0);

            m_BattleDirection = BattleObjects.Get<BattleDirectionController>(EObject.BattleManager);
            m_UICamera = BattleObjects.Get<Camera>(EObject.MainCamera);
            onNumChange.AddListener(NumChange);
        }

        void Start()
        {
            // 最初の位置がずれないようにする
            m_UI.GetComponent<RectTransform>().position = transform.position;
            // The turn icon Animator is found through the CP indicator tree, self or opponent,
            // under child 0.
            m_TurnIcon = BattleObjects.Get(EObject.IndicatorsCP).transform.FindChild(ObjPtah_IndicatorsCP[m_IsSelf ? 0 : 1]).GetChild(0).FindChild("Turn").GetComponent<Animator>();
        }

        void LateUpdate()
        {
            //スクリーン上の表示を移動させるクライアントカメラ上の座標を計算する
            //○流れ
            // ①3D空間上のマーカーの座標を基に
            // ②一旦メインカメラのスクリーン上の座標を取得し(要はメインカメラに映ってる助との位置)
            // ③この座標からクライアントカメラから見たスクリーン上の座標を計算する
            Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
            // The marker's screen point on the main camera becomes a world point on the UI camera,
            // so the UI follows the 3D character.
            pos = m_UICamera.ScreenToWorldPoint(pos);
            m_UI.GetComponent<RectTransform>().position = pos;

            //Z軸位置はずっと0
            UnityEx.SetLocalZ(m_UI.GetComponent<RectTransform>(), 0f);
        }

        public void ParameterUpdate(PlayerInfo info)
        {
            // Updates from server data always request the voice.
            OnLpValueChange(info.Lp, true);
        }

        public void PlayVoice(CharaVoiceManager.CueId cue)
        {
            // Stays silent at zero life or before SetCharacter has created the voice set.
            if (m_Lp > 0 && m_Voice != null)
            {
                m_Voice.Play(cue);
            }
        }

        /// <summary>
        /// ライフが変化したときに実行
        /// </summary>
        /// <param name="value"></param>
        public void OnLpValueChange(int value, bool isvoice, UnityEngine.Events.UnityAction callBack = null)
        {
            // LPが減った時、へこませる演出が入る（立ち絵、LP表示オブジェクト、カメラ
            if (m_Lp > value)
            {
                // Only one warning plays per drop, checked from the lowest threshold up. For
                // example 6 to 1 plays only the LP1 window, 6 to 2 plays only the under-3 window,
                // 7 to 4 plays only the under-5 window, and 5 to 4 plays none. If the chosen
                // timing is Num, no other threshold is tried.
                if (value > 0)
                {
                    if (m_Lp > 1 && value == 1)
                    {
                        if (m_Lp1 != ActisWindowController.Timing.Num)
                        {
                            SingletonMonoBehaviour<ActisWindowController>.Instance.Play(m_Lp1);
                        }
                    }
                    else if (m_Lp > 3 && value <= 3)
                    {
                        if (m_LpUnder3 != ActisWindowController.Timing.Num)
                        {
                            SingletonMonoBehaviour<ActisWindowController>.Instance.Play(m_LpUnder3);
                        }
                    }
                    else if (m_Lp > 5 && value <= 5)
                    {
                        if (m_LpUnder5 != ActisWindowController.Timing.Num)
                        {
                            SingletonMonoBehaviour<ActisWindowController>.Instance.Play(m_LpUnder5);
                        }
                    }
                }

                // The shake list is built once, on the first drop; each entry keeps the position
                // its object had at that moment.
                if (m_YurasuObject.Count == 0)
                {
                    if (IsSelf)
                    {
                        // When the local player is hit, only the main camera shakes; for the
                        // opponent the character (3D), its CP indicators and its player UI (2D)
                        // shake.
                        m_YurasuObject.Add(new YurasuObject(BattleObjects.Get<Transform>(EObject.MainCamera), true));
                    }
                    else
                    {
                        m_YurasuObject.Add(new YurasuObject(transform, true));
                        m_YurasuObject.Add(new YurasuObject(BattleObjects.Get<Transform>(EObject.IndicatorsCPOpponent), false));
                        m_YurasuObject.Add(new YurasuObject(BattleObjects.Get<Transform>(EObject.PlayersOpponent), false));
                    }
                }

                for (int i = 0; i < m_YurasuObject.Count; i++)
                {
                    YurasuObject yura = m_YurasuObject[i];
                    if (yura.Is3D)
                    {
                        // Only the first shake gets the callback, so it runs once and not once per
                        // object.
                        StartCoroutine(m_BattleDirection.YureObj3D(yura.Obj, yura.Pos, i == 0 ? callBack : null));
                    }
                    else
                    {
                        StartCoroutine(m_BattleDirection.YureObj2D(yura.Obj, yura.Pos, i == 0 ? callBack : null));
                    }
                }

                if (value == 0)
                {
                    // m_Lp still holds the old positive value here, so PlayVoice lets the lose
                    // voice play before the zero is stored.
                    PlayVoice(CharaVoiceManager.CueId.kLose);
                    
                    //打ち砕かれた演出
                    SetLoseEffect();
                }
                else if (isvoice)
                {
                    PlayVoice(CharaVoiceManager.CueId.kLifeDamage);
                }

                // Every drop plays the life-decrease sound, whatever voice was used.
                SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(BattleSEManager.CueId.kLifeDecrease);
            }
            else if (m_Lp < value)
            {
                if (callBack != null)
                {
                    // On a rise the callback runs at once, since there is no shake to wait for;
                    // when the value does not change it never runs.
                    callBack();
                }

                // No cure sound for a rise from 0, so the first set-up from the starting 0 is
                // silent.
                if (m_Lp > 0)
                {
                    SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(BattleSEManager.CueId.kLifeCure);
                }
            }

            // The value is stored and listeners are told even when it has not changed.
            m_Lp = value;
            onNumChange.Invoke(value);
        }

        private void NumChange(int value)
        {
        }

        public void PlayLockonMarker()
        {
            m_UI.PlayLockonMarker();
        }

        public void StopLockonMarker()
        {
            m_UI.StopLockonMarker();
        }

        public void SetTurnIconView(bool isActive)
        {
            // Plays the named Animator state Turn_On or Turn_Off.
            m_TurnIcon.Play(isActive ? "Turn_On" : "Turn_Off");
        }
        
        //破壊っぽく消えるエフェクト
        void SetLoseEffect()
        {
            // The shatter effect is created under the character UI and centred on it; when it
            // finishes, its callback hides the character model.
            var effect = UnityEx.CreateAddChild(this.m_UI.gameObject, ResourceManager<ERes, GameObject>.Get(ERes.UIEffect_PlayerLoser), false)
                .GetComponent<CallBackEffect>();
            effect.Activate(CharacterHide);
            effect.transform.localPosition = Vector3.zero;
        }
        
        //キャラクター立ち絵を非表示にする
        private static readonly string ObjPath_Model = "CharacterFrame";

        /// <summary>
        /// Hides the CharacterFrame child that shows the character picture.
        /// </summary>
        void CharacterHide()
        {
            this.transform.FindChild(ObjPath_Model).gameObject.SetActive(false);
        }
        
        /// <summary>
        /// テクスチャ切り替え
        /// </summary>
        /// <param name="agentId"></param>
        public void SetCharacter(int agentId)
        {
            // The character texture goes into material slot 1 of the CharacterFrame mesh.
            MeshRenderer mesh = this.transform.FindChild(ObjPath_Model).GetComponent<MeshRenderer>();
            var defaultMaterial = mesh.materials[1];
            var newMaterial = Object.Instantiate(defaultMaterial) as Material;
            newMaterial.shader = defaultMaterial.shader;
            mesh.materials[1] = newMaterial;
                        
            var textureName = GetTexturePath(agentId);
            // For example agent 1, self, first turn gives kdm_te_character_01_first_00, loaded
            // from resources/textures/battle/character/kdm_te_character_01_first_00.tga.asset,
            // with the whole path in lower case.
            var assetPath = (kResPath_Character + textureName + ".tga").ToLower() + ".asset";
            // The texture arrives asynchronously and is set when it comes; AddTo ties the
            // subscription to this component.
            SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<Texture>(assetPath, textureName).Subscribe(
                (Texture texture) =>
                {
                    mesh.materials[1].mainTexture = texture;
                }).AddTo(this);
                        
            // Voices play only after this point, since PlayVoice needs m_Voice.
            m_Voice = CharaVoiceGenerator.Create(agentId);
        }

        private string GetTexturePath(int agentId)
        {
            // kdm_te_character_01_first_00
            var path = kResPath_Texture;
            // Always puts "0" before the id, so agent 12 gives "012".
            path += "0" + agentId + "_";
            if (IsSelf)
            {
                path += (int)SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn == 0 ? "first_" : "second_";
            }
            else
            {
                // The opponent gets the opposite turn order to the local player: turn 0 gives self
                // "first_" and opponent "second_".
                path += (int)SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn == 0 ? "second_" : "first_";
            }
            path += "00";

            return path;
        }

        /// <summary>
        /// One object to shake, with the world position recorded at creation; Is3D chooses the 3D
        /// or 2D shake routine.
        /// </summary>
        private class YurasuObject
        {
            private Transform m_Obj;

            private Vector3 m_BasePos;

            private bool m_Is3D;

            public YurasuObject(Transform obj, bool is3D)
            {
                m_Obj = obj;
                m_BasePos = obj.transform.position;
                m_Is3D = is3D;
            }

            public Transform Obj
            {
                get { return this.m_Obj; }
            }

            public Vector3 Pos
            {
                get { return this.m_BasePos; }
            }

            public bool Is3D
            {
                get { return this.m_Is3D; }
            }
        }
    }
}
