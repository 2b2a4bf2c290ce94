/*
 * Checks Timer and Tween scheduling and the Ease curves against the simulated clock. Timers wait a
 * frame count, then seconds, then run their action and onFinish, with loops, pausing, delaying,
 * jumping ahead and cancelling. Tweens feed eased progress into value actions that lerp between
 * two ends. Time moves only through Host.Run, or a direct Update for manual tweens, and each count
 * or value is asserted just before and after its expected moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VelreNor;
using Xunit;

public class TimerTests : World
{
    [Fact]
    public void FramesElapseFirstThenSeconds()
    {
        int fired = 0, subscribed = 0;
        // The timer waits 2 frames and then 0.1 s, expected to end between 7 and 9 frames, firing
        // the action and onFinish once; without loops it never fires again.
        Timer.CreateTimer(2, 0.1f, () => fired++).onFinish += () => subscribed++;
        Host.Run(7 * Host.FrameTime);
        Assert.Equal(0, fired);
        Host.Run(2 * Host.FrameTime);
        Assert.Equal((1, 1), (fired, subscribed));
        Host.Run(0.5f);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void LoopsRepeatAndNegativeLoopsRepeatForever()
    {
        int fired = 0, forever = 0;
        // A loop count of 2 fires 1 + 2 = 3 times; a negative count never ends and keeps
        // decreasing, e.g. after 20 fires remainingLoops is -21.
        Timer.CreateTimer(0, 0.05f, 2, () => fired++);
        Timer endless = Timer.CreateTimer(0, 0.05f, -1, () => forever++);
        Host.Run(1);
        Assert.Equal(3, fired);
        Assert.True(forever > 10);
        Assert.Equal(-forever, endless.remainingLoops + 1);
    }

    [Fact]
    public void PauseResumeDelayAnticipateAndCancel()
    {
        int fired = 0;
        Timer timer = Timer.CreateTimer(0, 0.1f, () => fired++);
        // While paused currentTime stays 0; Delay(0.1) then pushes the 0.1-second fire past the
        // 0.15 s run, and Anticipate(0.1) covers the rest at once.
        timer.Pause();
        Host.Run(0.5f);
        Assert.Equal(0f, timer.currentTime);
        timer.Resume();
        timer.Delay(0.1f);
        Host.Run(0.15f);
        Assert.Equal(0, fired);
        timer.Anticipate(0.1f);
        Assert.Equal(1, fired);

        // The cancelled timer never fires; the next two raise the count from 1 to 3 on the spot,
        // and none fires again in 0.5 s.
        Timer.CreateTimer(0, 0.05f, () => fired++).Cancel();
        Timer.CreateTimer(5, 0, () => fired++).Anticipate(-5);
        Timer.CreateTimer(0, 9f, 3, () => fired++).Anticipate();
        Assert.Equal(3, fired);
        Host.Run(0.5f);
        Assert.Equal(3, fired);
    }

    [Fact]
    public void EachUpdateModeTicksOnItsOwnMessageAndUnscaledTimersRunWhileTimeStops()
    {
        List<string> fired = new List<string>();
        foreach (Timer.UpdateMode mode in Enum.GetValues(typeof(Timer.UpdateMode)))
        {
            // Each update mode timer waits one frame and no seconds; with time stopped only
            // Update, LateUpdate and the unscaled timer (false) fire, while FixedUpdate and the
            // scaled one wait until timeScale is 1.
            Timer.CreateTimer(1, 0, 0, true, mode, () => fired.Add(mode.ToString()));
        }
        Timer.CreateTimer(0, 0.1f, 0, false, () => fired.Add("unscaled"));
        Timer.CreateTimer(0, 0.1f, 0, true, () => fired.Add("scaled"));
        Time.timeScale = 0;
        Host.Run(0.5f);
        Assert.Equal(new[] { "Update", "LateUpdate", "unscaled" }, fired);
        Time.timeScale = 1;
        Host.Run(0.5f);
        Assert.Equal(new[] { "Update", "LateUpdate", "unscaled", "FixedUpdate", "scaled" }, fired);
    }
}

public class TweenTests : World
{
    private static readonly Ease.TimeFunction Linear = Ease.GetTimeFunction(Ease.Type.Linear, Ease.Mode.In);

    [Fact]
    public void EasedProgressReachesTheCallbackOverTheDuration()
    {
        float value = -1;
        int finished = 0;
        // Cubic In at half time gives 0.5³ = 0.125, so the 0-to-8 value is near 1 after 0.5 s and
        // exactly 8 once the duration passes.
        Tween.CreateTween(1, Ease.GetTimeFunction(Ease.Type.Cubic, Ease.Mode.In), Tween.FloatAction(0, 8, v => value = v), () => finished++);
        Host.Run(0.5f);
        Assert.Equal(1f, value, 0.1f);
        Host.Run(0.6f);
        Assert.Equal(8f, value);
        Assert.Equal(1, finished);
    }

    [Fact]
    public void PingPongLegsGoThereAndBack()
    {
        foreach (Tween.Mode mode in new[] { Tween.Mode.PingPong, Tween.Mode.PingPongReversed })
        {
            List<float> values = new List<float>();
            int finished = 0;
            Tween.CreateTween(0.09f, Linear, mode, 1, values.Add, () => finished++);
            Host.Run(1);
            Assert.Equal(3, finished);
            Assert.Equal(2, values.Count(v => v == 1f));
            Assert.Equal(0f, values.SkipWhile(v => v < 1f).Min(), 3);
            Assert.Equal(1f, values.Last());
        }
    }

    [Fact]
    public void LoopsAnticipateAndManualTweens()
    {
        int finished = 0;
        float value = 0;
        Tween.CreateTween(0.05f, Linear, Tween.Mode.Normal, 2, v => { }, () => finished++);
        Host.Run(1);
        Assert.Equal(3, finished);

        // Anticipate on a 3-loop tween ends all its loops at once: the value jumps to 4 and
        // onFinish runs just once, with no more after 0.5 s.
        Tween.CreateTween(5, Linear, Tween.Mode.Normal, 3, Tween.FloatAction(0, 4, v => value = v), () => finished++).Anticipate();
        Assert.Equal((4f, 4), (value, finished));
        Host.Run(0.5f);
        Assert.Equal(4, finished);

        Tween manual = Tween.CreateTween(0.1f, Linear, Tween.Mode.Normal, 0, true, Tween.UpdateMode.Manual, Tween.FloatAction(0, 1, v => value = v));
        Host.Run(1);
        Assert.Equal(0f, manual.currentTime);
        // Manual tweens ignore Host.Run; one Update advances by 1/6 of the 0.1-second duration,
        // about 0.0167 s.
        manual.Update();
        Assert.Equal(1 / 6f, value, 3);
    }

    [Fact]
    public void ValueActionsLerpUnclamped()
    {
        Color color = default;
        float number = 0;
        Quaternion rotation = default;
        Rect rect = default;
        Vector2 v2 = default;
        Vector3 v3 = default;
        Vector4 v4 = default;
        Tween.ColorAction(Color.clear, Color.white, c => color = c)(0.5f);
        // Actions lerp without clamping: 2 + (4 − 2) × 1.5 = 5, and -1 on the Vector3 gives the
        // negated end.
        Tween.FloatAction(2, 4, f => number = f)(1.5f);
        Tween.QuaternionAction(Quaternion.identity, Quaternion.LookRotation(new Vector3(1, 0, 0)), q => rotation = q)(0.5f);
        Tween.RectAction(new Rect(0, 0, 2, 1), new Rect(2, 4, 4, 7), r => rect = r)(0.5f);
        Tween.Vector2Action(Vector2.zero, new Vector2(2, 4), v => v2 = v)(0.5f);
        Tween.Vector3Action(Vector3.zero, new Vector3(2, 4, 6), v => v3 = v)(-1);
        Tween.Vector4Action(new Vector4(0, 0, 0, 0), new Vector4(2, 4, 6, 8), v => v4 = v)(0.5f);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), color);
        Assert.Equal(5f, number);
        Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, rotation), 2);
        Assert.Equal(new Rect(1, 2, 3, 4), rect);
        Assert.Equal(new Vector2(1, 2), v2);
        Assert.Equal(new Vector3(-2, -4, -6), v3);
        Assert.Equal(new Vector4(1, 2, 3, 4), v4);
    }

    [Fact]
    public void EaseCurvesKeepTheirEndsAndPowers()
    {
        foreach (Ease.Type type in Enum.GetValues(typeof(Ease.Type)))
        {
            foreach (Ease.Mode mode in Enum.GetValues(typeof(Ease.Mode)))
            {
                Ease.TimeFunction ease = Ease.GetTimeFunction(type, mode);
                // Every curve maps 0 to 0 and 1 to 1, and only Linear returns 0.3 unchanged.
                Assert.Equal((0f, 1f), (ease(0), ease(1)));
                Assert.Equal(type == Ease.Type.Linear, ease(0.3f) == 0.3f);
            }
        }
        Assert.Equal(0.125f, Ease.GetTimeFunction(Ease.Type.Cubic, Ease.Mode.In)(0.5f));
        Assert.Equal(0.875f, Ease.GetTimeFunction(Ease.Type.Cubic, Ease.Mode.Out)(0.5f));
        // Cubic InOut in its first half is 4t³, 4 × 0.25³ = 0.0625; Quintic InOut at 0.75 is 1 −
        // 16 × 0.25⁵ = 0.984375.
        Assert.Equal(0.0625f, Ease.GetTimeFunction(Ease.Type.Cubic, Ease.Mode.InOut)(0.25f));
        Assert.Equal(0.984375f, Ease.GetTimeFunction(Ease.Type.Quintic, Ease.Mode.InOut)(0.75f));
        Assert.Equal(1 / 32f, Ease.GetTimeFunction(Ease.Type.Quintic, Ease.Mode.In)(0.5f));
    }
}
