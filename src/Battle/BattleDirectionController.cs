/*
 * Plays the battle animations: lifting an attacking unit and drawing a target line, resolving a
 * clash between two units into one of four outcome animations, hitting a player icon, cancelling
 * an attack, pulling a unit out, and moving, zooming or shaking cameras and objects. Public
 * coroutines are started from outside, and most finish by calling a supplied callback. Internally
 * they chain smaller coroutines, and they run tweens side by side by merging UniRx observables
 * made from coroutines and waiting on the merge. SetupAttack and SetTargetLineToUnit shrink and
 * push back the units not in combat and enlarge the fighters. BattleCoroutine, PlayerAttack and
 * BattleCancel lower the fighters and restore the other units. Icon positions and the base camera
 * size are cached once in Awake and shared by the attack and zoom code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;
using Battle.Server;

namespace Battle
{
    public class BattleDirectionController : MonoBehaviour
    {
        // 振動幅
        [SerializeField]
        private float UnitShakePower = 1.0f;

        /// <summary>
        /// Shake strength, duration and zoom settings, editable in the inspector: UnitShakePower
        /// drives the blocker shake when the attacker wins, the camera values feed
        /// YureObj3D/YureObj2D, and CameraZoomTime is used for both the camera move and the size
        /// change.
        /// </summary>
        [SerializeField]
        private float CameraShakePower = 0.5f;

        [SerializeField]
        private float CameraShakeTime = 0.8f;
        [SerializeField]
        private float CameraZoomTime = 0.2f;

        /// <summary>
        /// Fraction of the way from the bloom camera to the target that ZoomInCamera moves; 0.3
        /// stops 30% of the way there.
        /// </summary>
        [SerializeField]
        private float CameraZoomPosRate = 0.3f;

        // 何秒でグニャっとするか
        private float SliderFillDefaultTimeSec = 0.1f;

        // 浮き上がる時間(秒)
        private float FloatDefaultTimeSec = 0.25f;
        /// <summary>
        /// Durations in seconds for the charge, the return after winning or losing, and the
        /// blocker's recoil or shake; several are split into equal legs by MoveDeceleration,
        /// ClashRotate and BlockRecoil.
        /// </summary>
        private float UnitAttackMoveTimeSec = 0.2f;
        private float UnitAttackWinReturnTimeSec = 0.5f;
        private float UnitAttackLoseReturnTimeSec = 0.7f;
        private float UnitBlockWinTimeSec = 0.3f;
        private float UnitBlockLoseTimeSec = 0.66f;
        private float AttackChargeTimeSec = 0.3f;
        /// <summary>
        /// Full turns for the clash spin and the pull-out spin; 2 gives 720 degrees.
        /// </summary>
        private float ClashRotateNum = 2;
        private float PullOutRotateNum = 2;
        /// <summary>
        /// Tilt in degrees applied by AttackAfterUnitRecoil before the unit rotates back to
        /// identity.
        /// </summary>
        private float ChargeRotateAngle = 40;
        /// <summary>
        /// Absolute scale for a lifted or blocking unit, whereas NoBattleUnitScale multiplies the
        /// current scale of units pushed back.
        /// </summary>
        private float BattleUnitScale = 1.2f;
        private float NoBattleUnitScale = 0.9f;
        /// <summary>
        /// Vertical offset for pushed-back units (down for the self side, up for the opponent), and
        /// the z offset used to lift a unit and to offset the target line's start.
        /// </summary>
        private float ToBackMoveY = 0.5f;
        private readonly Vector3 ToFroatMoveZ = new Vector3(0f, 0f, -2f);


        // かけるスプライト画像
        private GameObject SelfIcon;
        /// <summary>
        /// Icon positions are captured once in Awake, so every later attack on a player aims at
        /// where the icons were at that moment.
        /// </summary>
        private GameObject OpponentIcon;
        private Vector3 SelfIconPos;
        private Vector3 OpponentIconPos;

        // カメラのベースサイズ
        private float m_BaseCameraSize;

        //戦闘中の矢印
        private AttackLineController attackLine;

        // Use this for initialization
        void Awake()
        {
            // Cache scene objects and the starting orthographic size; ZoomOutCamera restores this
            // size. DOTween is set up with recycling off, safe mode on and errors-only logging.
            attackLine = BattleObjects.Get(EObject.AttackLine).GetComponent<AttackLineController>();
            DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
            SelfIcon = BattleObjects.Get(EObject.CharacterIconSelf);
            OpponentIcon = BattleObjects.Get(EObject.CharacterIconOpponent);
            SelfIconPos = SelfIcon.transform.position;
            OpponentIconPos = OpponentIcon.transform.position;
            m_BaseCameraSize = BattleObjects.Get<Camera>(EObject.MainCamera).orthographicSize;
        }

        /// <summary>
        /// The three flags and BP comparisons select exactly one of four outcomes. Equal BP with
        /// neither unit holding BpGuard reaches only the final else branch. Equal BP where only one
        /// unit has it goes to that unit's winning branch, and equal BP where both have it goes to
        /// the first branch. Example: attack BP 5, block BP 3, blocker has BpGuard gives the first
        /// branch; the same BPs without the guard give the attacker-win branch.
        /// </summary>
        public IEnumerator BattleCoroutine(Unit attackUnit, Unit blockUnit, UnityAction callBack)
        {
            yield return new WaitForSeconds(FloatDefaultTimeSec);
            bool IsAttackUnitHave = attackUnit.Info.IsHaveSpEffect(ServerUnitLabelDefine.SpEffectLabel.BpGuard);
            bool IsBlockUnitHave = blockUnit.Info.IsHaveSpEffect(ServerUnitLabelDefine.SpEffectLabel.BpGuard);
            // First branch: the lower-BP unit holds BpGuard, or both hold it. Any case it catches
            // is excluded from the plain BP comparisons below, which is why the later branches
            // need no guard checks for unequal BP.
            if (attackUnit.Info.GetBp() > blockUnit.Info.GetBp() && IsBlockUnitHave || attackUnit.Info.GetBp() < blockUnit.Info.GetBp() && IsAttackUnitHave
                || IsAttackUnitHave && IsBlockUnitHave)
            {
                // ---HP＋BP両方を0にできない---
                yield return StartCoroutine(UnitAttack(attackUnit, blockUnit.transform.position, BattleSEManager.CueId.kHitBlock));
                yield return StartCoroutine(DoubleLive(attackUnit, blockUnit));
                yield return StartCoroutine(SizumuUnit(attackUnit));
                yield return Observable.StartAsCoroutine(Observable.Merge(Observable.FromCoroutine(() => SizumuUnit(attackUnit)), Observable.FromCoroutine(() => SizumuUnit(blockUnit))));
            }
            else if (attackUnit.Info.GetBp() > blockUnit.Info.GetBp()
                || attackUnit.Info.GetBp() == blockUnit.Info.GetBp() && IsAttackUnitHave && !IsBlockUnitHave)
            {
                // ---片方HPを0にできる(載せ合い)---
                yield return StartCoroutine(UnitAttack(attackUnit, blockUnit.transform.position, BattleSEManager.CueId.kHitKnockDamage));
                yield return StartCoroutine(AttackUnitWin(attackUnit, blockUnit));
                yield return StartCoroutine(SizumuUnit(attackUnit));
            }
            else if (attackUnit.Info.GetBp() < blockUnit.Info.GetBp() || attackUnit.Info.GetBp() == blockUnit.Info.GetBp() && IsBlockUnitHave && !IsAttackUnitHave)
            {
                // ---片方HPを0にしてフィールドスタックする(受け勝ち)---
                yield return StartCoroutine(UnitAttack(attackUnit, blockUnit.transform.position, BattleSEManager.CueId.kHitBlock));
                yield return StartCoroutine(BlockUnitWin(attackUnit, blockUnit));
                yield return StartCoroutine(SizumuUnit(blockUnit));
            }
            else
            {
                // ---両方HPを0にできる(相討ち)---
                yield return StartCoroutine(UnitAttack(attackUnit, blockUnit.transform.position, BattleSEManager.CueId.kHitKnockDamage));
                yield return StartCoroutine(DoubleKo(attackUnit, blockUnit));
            }
            // Both sides' non-battle units are restored, but only the block side is waited on.
            // callBack is invoked without a null check, so callers must pass one.
            StartCoroutine(UnitsSetBasePostion(GetNoBattleUnits(attackUnit.IsSelfUnit, attackUnit.Info.Index)));
            yield return StartCoroutine(UnitsSetBasePostion(GetNoBattleUnits(blockUnit.IsSelfUnit, blockUnit.Info.Index)));
            callBack();
        }

        /// <summary>
        /// Hides the target line, runs the charge and dash, then fires the hit effect and the given
        /// sound at the attacker's position, one unit along -z.
        /// </summary>
        private IEnumerator UnitAttack(Unit attackUnit, Vector3 targetPos, BattleSEManager.CueId cue)
        {
            attackLine.Hide();
            yield return StartCoroutine(UnitBattleToPreHit(attackUnit, targetPos));
            // The hit effect is coloured by the attacker's card colour, and the effect appears
            // where the attacker ended the dash.
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffectWithElem(BattleEffectManager.EffectElem.Hit, attackUnit.CardInfo.Color, attackUnit.transform.position + Vector3.back);
            SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(cue);
        }

        private IEnumerator UnitBattleToPreHit(Unit attackUnit, Vector3 targetPos)
        {
            attackUnit.PlayVoiceAttack();
            yield return StartCoroutine(ChargeAttack(attackUnit, targetPos));
            yield return StartCoroutine(MoveAcceleration(attackUnit.transform, targetPos, UnitAttackMoveTimeSec));
        }

        /// <summary>
        /// Pulls the unit back one world unit from its base position, directly away from the
        /// target. Example: base (0,0,0) and target (0,3,0) give direction (0,-3,0), normalised to
        /// (0,-1,0), so the unit moves to (0,-1,0).
        /// </summary>
        private IEnumerator ChargeAttack(Unit attackUnit, Vector3 targetPos)
        {
            Vector3 basePos = attackUnit.BasePos;
            Vector3 vec = basePos - targetPos;
            Vector3 toPos = basePos + vec.normalized;
            yield return StartCoroutine(TransformCoroutines.Move(attackUnit.transform, toPos, AttackChargeTimeSec));
        }


        /// <summary>
        /// The attacker is tilted first, then it untilts and glides back to its base while the
        /// blocker shakes in place. The three tweens run together, and the coroutine ends when the
        /// longest, the 0.66 s shake, ends.
        /// </summary>
        private IEnumerator AttackUnitWin(Unit attackUnit, Unit blockUnit)
        {
            AttackAfterUnitRecoil(attackUnit, blockUnit.BasePos);
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => TransformCoroutines.Rotate(attackUnit.transform, Quaternion.identity, UnitAttackWinReturnTimeSec)),
                Observable.FromCoroutine(() => MoveDeceleration(attackUnit.transform, attackUnit.BasePos, UnitAttackWinReturnTimeSec)),
                Observable.FromCoroutine(() => YureObj(blockUnit.transform, blockUnit.transform.position, UnitShakePower, UnitBlockLoseTimeSec, null))
                ));
        }

        /// <summary>
        /// The axis is perpendicular to both the unit-to-target direction and the z axis, so
        /// rotating by -ChargeRotateAngle tips the unit about that axis. Rotation is reset first so
        /// the tilt does not stack on earlier rotations.
        /// </summary>
        private void AttackAfterUnitRecoil(Unit attackUnit, Vector3 targetPos)
        {
            Vector3 axis = Vector3.Cross(targetPos - attackUnit.BasePos, Vector3.forward);
            attackUnit.transform.rotation = Quaternion.identity;
            attackUnit.transform.Rotate(axis, -ChargeRotateAngle);
        }

        /// <summary>
        /// The guard effect plays on the blocker, while the attacker glides back spinning and the
        /// blocker is knocked back and returns.
        /// </summary>
        private IEnumerator BlockUnitWin(Unit attackUnit, Unit blockUnit)
        {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffectWithElem(BattleEffectManager.EffectElem.Guard, blockUnit.CardInfo.Color, blockUnit.transform.position + Vector3.back);
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => MoveDeceleration(attackUnit.transform, attackUnit.BasePos, UnitAttackLoseReturnTimeSec)),
                Observable.FromCoroutine(() => ClashRotate(attackUnit, UnitAttackLoseReturnTimeSec)),
                Observable.FromCoroutine(() => BlockRecoil(blockUnit, attackUnit))
                ));
        }

        /// <summary>
        /// Both units spin two turns while the attacker glides back to base; the blocker is not
        /// moved.
        /// </summary>
        private IEnumerator DoubleKo(Unit attackUnit, Unit blockUnit)
        {
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => MoveDeceleration(attackUnit.transform, attackUnit.BasePos, UnitAttackLoseReturnTimeSec)),
                Observable.FromCoroutine(() => ClashRotate(attackUnit, UnitAttackLoseReturnTimeSec)),
                Observable.FromCoroutine(() => ClashRotate(blockUnit, UnitAttackLoseReturnTimeSec))
                ));
        }

        /// <summary>
        /// Same recoil-and-return as AttackUnitWin plus the guard effect on the blocker, but the
        /// blocker is not shaken.
        /// </summary>
        private IEnumerator DoubleLive(Unit attackUnit, Unit blockUnit)
        {
            AttackAfterUnitRecoil(attackUnit, blockUnit.BasePos);
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffectWithElem(BattleEffectManager.EffectElem.Guard, blockUnit.CardInfo.Color, blockUnit.transform.position + Vector3.back);
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => TransformCoroutines.Rotate(attackUnit.transform, Quaternion.identity, UnitAttackWinReturnTimeSec)),
                Observable.FromCoroutine(() => MoveDeceleration(attackUnit.transform, attackUnit.BasePos, UnitAttackWinReturnTimeSec))
                ));
        }
        /// <summary>
        /// フワっと、スーッと移動するやつ
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="toPos"></param>
        /// <param name="totalTime"></param>
        /// <returns></returns>
        public static IEnumerator MoveAcceleration(Transform transform, Vector3 toPos, float totalTime)
        {
            Vector3 basePos = transform.position;
            Vector3 distance = toPos - basePos;
            float timeScale = 1.0f / 4.0f;
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.1f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.2f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.3f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 1.0f, totalTime * timeScale);
        }

        /// <summary>
        /// スーーッと止まるやつ
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="toPos"></param>
        /// <param name="totalTime"></param>
        /// <returns></returns>
        public static IEnumerator MoveDeceleration(Transform transform, Vector3 toPos, float totalTime)
        {
            Vector3 basePos = transform.position;
            Vector3 distance = toPos - basePos;
            float timeScale = 0.1f;
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.5f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.7f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.8f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.87f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.91f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.94f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.97f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.98f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 0.99f, totalTime * timeScale);
            yield return TransformCoroutines.Move(transform, basePos + distance * 1.0f, totalTime * timeScale);
        }

        /// <summary>
        /// The target line and the other units' push-back are started without waiting, so they
        /// animate while the unit floats. The line starts at the unit's current position shifted
        /// along ToFroatMoveZ and points at the opposing player's icon, whose player also shows the
        /// lock-on marker.
        /// </summary>
        public IEnumerator SetupAttack(Unit attackUnit, UnityAction callBack)
        {
            StartCoroutine(ToBackUnits(attackUnit.IsSelfUnit, GetNoBattleUnits(attackUnit.IsSelfUnit, attackUnit.Info.Index)));
            Vector3 toPos = attackUnit.IsSelfUnit ? OpponentIconPos : SelfIconPos;
            Vector3 startPos = attackUnit.transform.position;
            startPos = startPos + ToFroatMoveZ;
            StartCoroutine(SetTargetLine(attackUnit, null, startPos, toPos, null));
            PlayerController player = attackUnit.IsSelfUnit ? SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent : SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf;
            player.PlayLockonMarker();
            yield return StartCoroutine(FloatUnit(attackUnit));
            if (callBack != null)
            {
                callBack();
            }
        }

        /// <summary>
        /// The line goes from attacker to blocker, and callBack runs inside SetTargetLine once the
        /// line has extended. Only then are the lock-on markers stopped, the blocker side's other
        /// units pushed back, and the blocker enlarged.
        /// </summary>
        public IEnumerator SetTargetLineToUnit(Unit attackUnit, Unit blockUnit, UnityAction callBack)
        {
            yield return StartCoroutine(SetTargetLine(attackUnit, blockUnit, attackUnit.transform.position, blockUnit.transform.position, callBack));
            StopLockonMarker();
            StartCoroutine(ToBackUnits(!attackUnit.IsSelfUnit, GetNoBattleUnits(blockUnit.IsSelfUnit, blockUnit.Info.Index)));
            yield return StartCoroutine(ScaleUpUnit(blockUnit));
        }

        /// <summary>
        /// Plays the decide sound, configures the line (blockUnit may be null when aiming at a
        /// player), and waits for Nobasu to finish before the optional callback.
        /// </summary>
        public IEnumerator SetTargetLine(Unit attackUnit, Unit blockUnit, Vector3 startPos, Vector3 targetPos, UnityAction callBack)
        {
            SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(BattleSEManager.CueId.kDecide);
            attackLine.Setup(attackUnit, blockUnit, startPos, targetPos);
            yield return StartCoroutine(attackLine.Nobasu(SliderFillDefaultTimeSec));
            if (callBack != null)
            {
                callBack();
            }
        }

        /// <summary>
        /// Only scales; unlike FloatUnit it does not move the unit.
        /// </summary>
        private IEnumerator ScaleUpUnit(Unit unit)
        {
            float AnimationTotalTimeSec = FloatDefaultTimeSec;
            yield return StartCoroutine(TransformCoroutines.Scale(unit.transform, Vector3.one * BattleUnitScale, AnimationTotalTimeSec));
        }

        // Unitを浮かせる
        private IEnumerator FloatUnit(Unit unit)
        {
            float AnimationTotalTimeSec = FloatDefaultTimeSec;
            // Scale to BattleUnitScale and move to BasePos plus the z offset run together over
            // FloatDefaultTimeSec.
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => TransformCoroutines.Scale(unit.transform, Vector3.one * BattleUnitScale, AnimationTotalTimeSec)),
                Observable.FromCoroutine(() => TransformCoroutines.Move(unit.transform, unit.BasePos + ToFroatMoveZ, AnimationTotalTimeSec))
                ));
        }

        /// <summary>
        /// Undoes FloatUnit and ScaleUpUnit by returning to unit scale and the base position
        /// together.
        /// </summary>
        private IEnumerator SizumuUnit(Unit unit)
        {
            float AnimationTotalTimeSec = FloatDefaultTimeSec;
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => TransformCoroutines.Scale(unit.transform, Vector3.one, AnimationTotalTimeSec)),
                Observable.FromCoroutine(() => TransformCoroutines.Move(unit.transform, unit.BasePos, AnimationTotalTimeSec))
                ));
        }

        /// <summary>
        /// Scale is multiplied from the current localScale, so pushing back twice compounds (1.0 to
        /// 0.9 to 0.81) until UnitsSetBasePostion sets scale back to one. Position, by contrast, is
        /// set relative to BasePos, so it does not compound.
        /// </summary>
        private IEnumerator ToBackUnits(bool isSelf, List<Unit> units)
        {
            float AnimationTotalTimeSec = FloatDefaultTimeSec;
            Vector3 move = isSelf ? new Vector3(0f, -ToBackMoveY, 0f) : new Vector3(0f, ToBackMoveY, 0f);
            for (int i = 0; i < units.Count; i++)
            {
                Unit unit = units[i];
                // The loop does not wait on any unit's tweens, so the method itself ends in the
                // same frame.
                Observable.StartAsCoroutine(Observable.Merge(
                    Observable.FromCoroutine(() => TransformCoroutines.Scale(unit.transform, unit.transform.localScale * NoBattleUnitScale, AnimationTotalTimeSec)),
                    Observable.FromCoroutine(() => TransformCoroutines.Move(unit.transform, unit.BasePos + move, AnimationTotalTimeSec))
                    ));
            }
            yield break;
        }

        /// <summary>
        /// Resets each listed unit to unit scale and its base position; like ToBackUnits, it does
        /// not wait for the tweens.
        /// </summary>
        private IEnumerator UnitsSetBasePostion(List<Unit> units)
        {
            float AnimationTotalTimeSec = FloatDefaultTimeSec;
            for (int i = 0; i < units.Count; i++)
            {
                Unit unit = units[i];
                Observable.StartAsCoroutine(Observable.Merge(
                    Observable.FromCoroutine(() => TransformCoroutines.Scale(unit.transform, Vector3.one, AnimationTotalTimeSec)),
                    Observable.FromCoroutine(() => TransformCoroutines.Move(unit.transform, unit.BasePos, AnimationTotalTimeSec))
                    ));
            }
            yield break;
        }

        private IEnumerator ClashRotate(Unit unit, float time)
        {
            //angleAxis関数不適切->リセットする
            unit.transform.rotation = Quaternion.identity;
            // Four legs of time/4 turning 60%, 20%, 10% and 10% of two turns (432, 144, 72 and 72
            // degrees), so the spin slows down and totals 720 degrees. With 0.7 s each leg is
            // 0.175 s.
            unit.HideOverClockEffect();
            float timeScle = 0.25f;
            yield return StartCoroutine(TransformCoroutines.Rotate(unit.transform, Vector3.up, 360.0f * (ClashRotateNum) * 0.6f, time * timeScle));
            yield return StartCoroutine(TransformCoroutines.Rotate(unit.transform, Vector3.up, 360.0f * (ClashRotateNum) * 0.2f, time * timeScle));
            yield return StartCoroutine(TransformCoroutines.Rotate(unit.transform, Vector3.up, 360.0f * (ClashRotateNum) * 0.1f, time * timeScle));
            yield return StartCoroutine(TransformCoroutines.Rotate(unit.transform, Vector3.up, 360.0f * (ClashRotateNum) * 0.1f, time * timeScle));
            yield break;
        }
        /// <summary>
        /// Knocks the unit 0.5 units directly away from the attacker's base in 10% of
        /// UnitBlockWinTimeSec (0.03 s), then glides back to where it started over the remaining
        /// 90% (0.27 s).
        /// </summary>
        private IEnumerator BlockRecoil(Unit unit, Unit attackUnit)
        {
            Vector3 basePos = unit.transform.position;
            Vector3 vec = basePos - attackUnit.BasePos;
            Vector3 toPos = basePos + 0.5f * vec.normalized;
            yield return StartCoroutine(TransformCoroutines.Move(unit.transform, toPos, UnitBlockWinTimeSec * 0.1f));
            yield return StartCoroutine(MoveDeceleration(unit.transform, basePos, UnitBlockWinTimeSec * 0.9f));
        }

        /// <summary>
        /// オブジェクトをぐにゃりと動かす
        /// </summary>
        public IEnumerator YureObj(Transform obj, Vector3 basePos, float power, float time, UnityAction callBack)
        {
            // The shake strength has zero z, so the object only moves in x and y.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append
                (
                    obj.DOShakePosition(time, new Vector3(power, power, 0f))
                );
            // Polls once per frame until the sequence stops, then snaps to basePos, because the
            // shake may not end exactly on it. The optional callback runs after the snap.
            while (mySequence.IsPlaying())
            {
                yield return new WaitForSeconds(0.0f);
            }
            obj.transform.position = basePos;
            if (null != callBack)
            {
                callBack();
            }
        }
        public IEnumerator YureObj3D(Transform obj, Vector3 basePos, UnityAction callBack)
        {
            yield return StartCoroutine(YureObj(obj, basePos, CameraShakePower, CameraShakeTime, callBack));
        }

        public IEnumerator YureObj2D(Transform obj, Vector3 basePos, UnityAction callBack)
        {
            // Same shake as YureObj3D but with the strength multiplied by 100, so the default 0.5
            // becomes 50; the duration is unchanged.
            yield return StartCoroutine(YureObj(obj, basePos, CameraShakePower * 100f, CameraShakeTime, callBack));
        }
        /// <summary>
        /// The target's z is replaced by the bloom camera's z, and the point is pulled toward the
        /// bloom camera by CameraZoomPosRate. Example: camera at (0,0), target at (10,4), rate 0.3
        /// gives (3,1.2). The size becomes 80% of the cached base size, so 5 becomes 4. The zoom is
        /// started, not awaited.
        /// </summary>
        public void ZoomInCamera(GameObject target, UnityAction callBack)
        {
            Vector3 targetPos = target.transform.position;
            Vector3 bloomCameraPos = BattleObjects.Get<Transform>(EObject.BloomCamera).position;
            targetPos.z = bloomCameraPos.z;
            targetPos = bloomCameraPos + (targetPos - bloomCameraPos) * CameraZoomPosRate;
            StartCoroutine(Zoom(targetPos, m_BaseCameraSize * 0.8f, callBack));
        }

        public void ZoomOutCamera(UnityAction callBack)
        {
            // ZoomCameraMove keeps each camera's own z, so only x and y of this vector are used;
            // the size returns to the value cached in Awake.
            StartCoroutine(Zoom(new Vector3(0f, 0f, -10f), m_BaseCameraSize, callBack));
        }

        /// <summary>
        /// Movement and size change run in parallel, and the optional callback fires after both
        /// finish.
        /// </summary>
        private IEnumerator Zoom(Vector3 pos, float size, UnityAction callBack)
        {
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => ZoomCameraMove(pos)),
                Observable.FromCoroutine(() => ZoomCameraSize(size))
                ));

            if (null != callBack)
            {
                callBack();
            }
        }

        private IEnumerator ZoomCameraMove(Vector3 pos)
        {
            // カメラ情報取得
            Transform mainCamera = BattleObjects.Get<Transform>(EObject.MainCamera);
            Transform bloomCamera = BattleObjects.Get<Transform>(EObject.BloomCamera);

            Vector3 mainCameraPos = new Vector3(pos.x, pos.y, mainCamera.transform.position.z);
            Vector3 bloomCameraPos = new Vector3(pos.x, pos.y, bloomCamera.transform.position.z);
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => TransformCoroutines.Move(mainCamera, mainCameraPos, CameraZoomTime)),
                Observable.FromCoroutine(() => TransformCoroutines.Move(bloomCamera, bloomCameraPos, CameraZoomTime))
                ));
            // Snap both cameras to their exact targets after the tweens.
            mainCamera.transform.position = mainCameraPos;
            bloomCamera.transform.position = bloomCameraPos;
        }

        private IEnumerator ZoomCameraSize(float size)
        {
            // カメラ情報取得
            Camera mainCamera = BattleObjects.Get<Camera>(EObject.MainCamera);
            Camera bloomCamera = BattleObjects.Get<Camera>(EObject.BloomCamera);

            // 補完をかける(エフェクトは2Dなので不使用)
            float baseSize = mainCamera.orthographicSize;
            float currentAnimationTime = 0;
            while (currentAnimationTime <= CameraZoomTime)
            {
                //経過時間を取得
                currentAnimationTime += Time.deltaTime;
                float tempSize = Mathf.Lerp(baseSize, size, currentAnimationTime / CameraZoomTime);
                mainCamera.orthographicSize = tempSize;
                bloomCamera.orthographicSize = tempSize;
                yield return new WaitForFixedUpdate();
            }
            mainCamera.orthographicSize = size;
            bloomCamera.orthographicSize = size;
        }

        public IEnumerator PlayerAttack(Unit attackUnit, UnityAction hitCallBack, UnityAction endCallBack)
        {
            // The floated position is captured here, because the unit returns to it after the hit
            // and only afterwards sinks to BasePos via SizumuUnit.
            Vector3 startUnitPos = attackUnit.transform.position;
            // 攻撃対象はプレイヤー
            Vector3 playerIconPos = attackUnit.IsSelfUnit ? OpponentIconPos : SelfIconPos;

            yield return StartCoroutine(UnitAttack(attackUnit, playerIconPos, BattleSEManager.CueId.kHitKnockDamage));

            // hitCallBack fires right at impact, before the lock-on marker stops and the recoil
            // starts.
            if (hitCallBack != null)
            {
                hitCallBack();
                hitCallBack = null;
            }

            StopLockonMarker();

            AttackAfterUnitRecoil(attackUnit, playerIconPos);
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => TransformCoroutines.Rotate(attackUnit.transform, Quaternion.identity, UnitAttackWinReturnTimeSec)),
                Observable.FromCoroutine(() => MoveDeceleration(attackUnit.transform, startUnitPos, UnitAttackWinReturnTimeSec))
                ));

            // Restores the attacker side's other units without waiting, while the attacker itself
            // is lowered and awaited before endCallBack.
            StartCoroutine(UnitsSetBasePostion(GetNoBattleUnits(attackUnit.IsSelfUnit, attackUnit.Info.Index)));
            yield return StartCoroutine(SizumuUnit(attackUnit));
            if (endCallBack != null)
            {
                endCallBack();
                endCallBack = null;
            }
        }

        /// <summary>
        /// A missing unit is passed to GetNoBattleUnits as index -1, which removes no unit unless
        /// one has that index. With isTouchUnit false, no unit is restored. Either way the
        /// coroutine waits one frame and then calls callBack, which has no null check.
        /// </summary>
        public IEnumerator BattleCancel(bool isSelf, Unit attackUnit, Unit blockUnit, UnityAction callBack, bool isTouchUnit = true)
        {
            StopLockonMarker();
            attackLine.Hide();
            if (isTouchUnit)
            {
                StartCoroutine(UnitsSetBasePostion(GetNoBattleUnits(isSelf, attackUnit ? attackUnit.Info.Index : -1)));
                StartCoroutine(UnitsSetBasePostion(GetNoBattleUnits(!isSelf, blockUnit ? blockUnit.Info.Index : -1)));
                if (attackUnit != null)
                {
                    yield return StartCoroutine(SizumuUnit(attackUnit));
                }
                if (blockUnit != null)
                {
                    yield return StartCoroutine(SizumuUnit(blockUnit));
                }
            }
            yield return null;
            callBack();
        }

        /// <summary>
        /// Spins two turns about the y axis while shrinking to zero over one second, leaving the
        /// unit at zero scale; nothing here restores it.
        /// </summary>
        public IEnumerator UnitEvacuation(Unit unit, UnityAction callBack)
        {
            unit.HideOverClockEffect();
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(BattleEffectManager.Effect.Pullout, unit.transform.position + Vector3.back);
            yield return Observable.StartAsCoroutine(Observable.Merge(
                Observable.FromCoroutine(() => TransformCoroutines.Rotate(unit.transform, Vector3.up, 360f * PullOutRotateNum, 1.0f)),
                Observable.FromCoroutine(() => TransformCoroutines.Scale(unit.transform, Vector3.zero, 1.0f))
                ));
            if (callBack != null)
            {
                callBack();
            }
        }
        private void StopLockonMarker()
        {
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.StopLockonMarker();
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.StopLockonMarker();
        }
        /// <summary>
        /// Returns the field of the player chosen by isSelf from the battle context.
        /// </summary>
        private FieldControllerBase GetFileld(bool isSelf)
        {
            return SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(isSelf).Field;
        }

        /// <summary>
        /// Copies the side's Units into a new list, so removing the fighter does not change the
        /// field. Only the first unit whose Index matches is removed; with no match, every unit is
        /// returned.
        /// </summary>
        private List<Unit> GetNoBattleUnits(bool isSelf, int unitIndex)
        {
            List<Unit> notBattleUnits = new List<Unit>();
            notBattleUnits.AddRange(isSelf ? SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.Units :
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.Units);
            for (int i = 0; i < notBattleUnits.Count; i++)
            {
                if (notBattleUnits[i].Info.Index == unitIndex)
                {
                    notBattleUnits.Remove(notBattleUnits[i]);
                    break;
                }
            }
            return notBattleUnits;
        }
    }
}
