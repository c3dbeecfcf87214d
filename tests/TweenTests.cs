using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

/// <summary>
/// The DOTween stand-in runs tweens on the engine's frames: level start, next level and retry
/// wait on fades' OnComplete, and most rewards on a sequence's AppendCallback.
/// </summary>
public class TweenTests
{
    static Transform NewTransform(string name)
    {
        EngineHost.Reset();
        return new GameObject(name).transform;
    }

    [Fact]
    public void TweenReachesItsEndValueAndCompletesOnlyAfterItsDuration()
    {
        Transform t = NewTransform("Mover");
        int completed = 0;
        t.DOMove(new Vector3(10f, 0f, 0f), 1f).SetEase(Ease.Linear).OnComplete(() => completed++);

        EngineHost.Run(0.9f);
        Assert.Equal(0, completed);
        Assert.InRange(t.position.x, 8f, 9.9f);

        EngineHost.Run(0.2f);
        Assert.Equal(1, completed);
        Assert.Equal(10f, t.position.x, 3);

        EngineHost.Run(0.5f);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void UnscaledTweenRunsWhileTimeIsStopped()
    {
        Transform t = NewTransform("Pop");
        Transform frozen = new GameObject("Frozen").transform;
        bool completed = false;
        Time.timeScale = 0f;
        t.DOScale(2f, 0.5f).SetUpdate(true).OnComplete(() => completed = true);
        frozen.DOScale(2f, 0.5f);

        EngineHost.Run(0.6f);
        Time.timeScale = 1f;

        Assert.True(completed);
        Assert.Equal(2f, t.localScale.x, 3);
        Assert.Equal(1f, frozen.localScale.x, 3);
    }

    [Fact]
    public void SequenceFiresItsCallbackAfterThePartsBeforeIt()
    {
        Transform t = NewTransform("Coin");
        List<string> events = new List<string>();
        float xAtCallback = 0f;
        var s = DOTween.Sequence();
        s.Append(t.DOMoveX(5f, 0.5f).OnComplete(() => events.Add("first")));
        s.AppendInterval(0.2f);
        s.Append(t.DOMoveX(8f, 0.3f).OnComplete(() => events.Add("second")));
        s.AppendCallback(() => { events.Add("callback"); xAtCallback = t.position.x; });
        s.SetUpdate(true).PlayForward();

        EngineHost.Run(0.9f);
        Assert.Equal(new[] { "first" }, events);

        EngineHost.Run(0.2f);
        Assert.Equal(new[] { "first", "second", "callback" }, events);
        Assert.Equal(8f, xAtCallback, 3);
    }

    [Fact]
    public void DOKillStopsTheTargetsTweensWithoutCompletingThem()
    {
        Transform t = NewTransform("Bob");
        bool completed = false;
        t.DOLocalMoveY(100f, 1f).SetLoops(-1, LoopType.Yoyo);
        t.DOScale(3f, 1f).OnComplete(() => completed = true);

        EngineHost.Run(0.5f);
        Vector3 position = t.localPosition;
        Vector3 scale = t.localScale;
        Assert.True(position.y > 0f);
        t.DOKill();
        EngineHost.Run(1.5f);

        Assert.False(completed);
        Assert.Equal(position.y, t.localPosition.y, 3);
        Assert.Equal(scale.x, t.localScale.x, 3);
    }
}
