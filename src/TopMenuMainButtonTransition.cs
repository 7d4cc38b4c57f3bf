/*
 * Fades the screen out and, once the fade reports done, loads the next scene: DeckSelect in rank
 * mode, CasualMenu in casual mode, or DeckList with the battle mode left unchanged. Each
 * transition polls FadeManager.IsFadeEnd every frame and acts on the first frame it is true. It
 * keeps its subscription in a field so that the scene load's callback can dispose it.
 */
using System;
using DG.Tweening;
using General;
using UniRx;
using UnityEngine;

public class TopMenuMainButtonTransition : MonoBehaviour
{
  private IDisposable transitionRankDisposable;
  private IDisposable transitionCasualDisposable;
  private IDisposable transitionDeckEditDisposable;

  [Tooltip("フェードアウトのアニメーション時間")]
  [SerializeField]
  private float fadeDuration = 0.2f;

  private void Awake()
  {
    // Sets the fade color with zero alpha when this component wakes, before any FadeOut runs.
    FadeManager.Instance.SetColor(new Color(255, 255, 255, 0));
  }

  public void TransitionRank()
  {
    FadeManager.Instance.FadeOut(fadeDuration);
    // Take(1) stops the poll after the first finished-fade frame, so the scene load starts only
    // once per call.
    transitionRankDisposable = Observable.IntervalFrame(1)
      .Where(_ => FadeManager.Instance.IsFadeEnd())
      .Take(1)
      .Subscribe(_ =>
      {
        GameDataManager.Instance.BattleMode = GameDataManager.eBattleMode.RANK;
        AssetLoader.Instance.LoadScene("DeckSelect").Subscribe(__ =>
        {
          transitionRankDisposable.Dispose();
        }).AddTo(this);
      }).AddTo(this);
  }

  public void TransitionCasual()
  {
    FadeManager.Instance.FadeOut(fadeDuration);
    transitionCasualDisposable = Observable.IntervalFrame(1)
      .Where(_ => FadeManager.Instance.IsFadeEnd())
      .Take(1)
      .Subscribe(_ =>
        {
          GameDataManager.Instance.BattleMode = GameDataManager.eBattleMode.CASUAL;
          AssetLoader.Instance.LoadScene("CasualMenu").Subscribe(__ =>
          {
            transitionCasualDisposable.Dispose();
          }).AddTo(this);
        }).AddTo(this);
  }

  public void TransitionDeckEdit()
  {
    FadeManager.Instance.FadeOut(fadeDuration);
    transitionDeckEditDisposable = Observable.IntervalFrame(1)
      .Where(_ => FadeManager.Instance.IsFadeEnd())
      .Take(1)
      .Subscribe(_ =>
      {
        AssetLoader.Instance.LoadScene("DeckList").Subscribe(__ =>
        {
          transitionDeckEditDisposable.Dispose();
        }).AddTo(this);
      }).AddTo(this);
  }

}
