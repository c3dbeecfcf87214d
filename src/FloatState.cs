/*
 * Builds the knock-up and knockdown chain of the character state machine, plus death. Each state
 * makes a Sequence that carries the controller as its custom data. The sequence's timed events
 * trigger animations, and onSequenceEnd or a per-frame Stay check picks the next state. A float
 * goes start, up, top and down, then either a quick get-up or a ground landing that leads to
 * getting up or to death, while the fly states lead to a sliding landing instead. Sequences that
 * set totalTime to float.MaxValue never end by time, so their state is left from Stay, and dead
 * non-player characters fade out and are destroyed.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

public class FloatStartState : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new FloatSequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        var c = (CControler)fsm.customData;
        // After the 0.1-second start, hands over to FloatUpState, which stays until the body stops
        // rising.
        c.SwitchState<FloatUpState>();
    }
    public class FloatSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = 0.1f;
            AddEvent(0, FloatStart);
        }
        private void FloatStart(object data)
        {
            CControler c = (CControler)data;
            c.CrossFade("Float_up_loop", 0, 1);
        }
    }

}
public class FloatUpState : CAnimaState
{
    public override void Stay(FSMCore fsm, float timeHeap)
    {
        base.Stay(fsm, timeHeap);
        var c = (CControler)fsm.customData;
        // Vertical velocity at or below zero means the body is no longer rising, so it has reached
        // the top of its arc; exactly zero counts as the top too.
        if (c.rigi.velocity.y <= 0)
        {
            c.SwitchState<FloatTopState>();
        }
    }
    public override Sequence GetSequence(object customData)
    {
        var seq = new FloatUpSequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public class FloatUpSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            AddEvent(0, FloatUp);
        }
        private void FloatUp(object data)
        {
            var c = (CControler)data;
            // Set inside the first event so the sequence never ends by time; the exit comes from
            // the velocity check in FloatUpState.Stay.
            totalTime = float.MaxValue;
            c.TriggerAnima("any2float_up", 1);
        }
    }
}
public class FloatTopState : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new FloatTopSequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        var c = (CControler)fsm.customData;
        // The top pose lasts only 0.1 seconds before the fall begins.
        c.SwitchState<FloatDownState>();
    }

    public class FloatTopSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = 0.1f;
            AddEvent(0, FloatTop);
        }

        private void FloatTop(object data)
        {
            var c = (CControler)data;
            c.TriggerAnima("any2float_top", 1);
        }
    }
}
public class FloatDownState : CAnimaState
{
    public override void Stay(FSMCore fsm, float timeHeap)
    {
        base.Stay(fsm, timeHeap);
        var c = (CControler)fsm.customData;
        // Vertical velocity back at zero or above means the fall has stopped, which is treated
        // here as touching the ground.
        if (c.rigi.velocity.y >= 0)
        {
            // A dead character always takes the ground landing whatever QuickGetup says, because
            // FloatGroundState is where it can reach DeadState.
            if (!c.Status.isDead)
            {
                if (c.QuickGetup)
                {
                    fsm.SwitchState<QuickGetUpState>();
                }
                else
                {
                    fsm.SwitchState<FloatGroundState>();
                }
            }
            else
            {
                fsm.SwitchState<FloatGroundState>();
            }
        }
    }
    public override Sequence GetSequence(object customData)
    {
        var seq = new FloatDownSequence();
        seq.SetCustomData(customData);
        return seq;
    }

    public class FloatDownSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            AddEvent(0, FloatDown);
        }
        private void FloatDown(object data)
        {
            var c = (CControler)data;
            // Endless for the same reason as in FloatUpSequence; FloatDownState.Stay decides when
            // the fall is over.
            totalTime = float.MaxValue;
            c.TriggerAnima("any2float_down", 1);
        }
    }
}
public class FloatGroundState : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new FloatGroundSequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        // Death is checked again when the landing ends, so a character that died while lying goes
        // to DeadState rather than getting up.
        if (((CControler)fsm.customData).Status.isDead)
        {
            fsm.SwitchState<DeadState>();
        }
        else
        {
            fsm.SwitchState<GetUpState>();
        }
    }
    public class FloatGroundSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = 0.5f;
            AddEvent(0, Land);
            AddEvent(0.5f, Lie);
        }
        private void Land(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2fly_land", 1);
        }

        private void Lie(object data)
        {
            CControler c = (CControler)data;
            c.CrossFade("Lie_loop", 0, 1);
        }
    }
}
public class GetUpState : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new GetUpSequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        var c = (CControler)fsm.customData;
        c.SwitchState<IdleState>();
    }
    public class GetUpSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // Two seconds of get-up animation before control returns to idle.
            totalTime = 2;
            AddEvent(0, GetUp);
        }
        private void GetUp(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2get_up", 1);
        }
    }
}
public class QuickGetUpState : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new GetUpSequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        var c = (CControler)fsm.customData;
        // Sets the animate motion to Idle before switching, which the plain GetUpState does not
        // do.
        c.SetAnimateMotion("Idle");
        c.SwitchState<IdleState>();
    }
    public class GetUpSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // Shorter than GetUpState: 13 frames converted by Utils.Frame2Second instead of a
            // fixed 2 seconds.
            totalTime = Utils.Frame2Second(13);
            AddEvent(0, GetUp);
        }
        private void GetUp(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2ukemi", 1);
        }
    }
}
public class CommonFly1State : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new FlySequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        var c = (CControler)fsm.customData;
        // A living character with QuickGetup skips the landing slide and recovers at once; every
        // other case, dead included, lands first.
        if (!c.Status.isDead)
        {
            if (c.QuickGetup)
            {
                fsm.SwitchState<QuickGetUpState>();
            }
            else
            {
                fsm.SwitchState<CommonFlyLandState>();
            }
        }
        else
        {
            fsm.SwitchState<CommonFlyLandState>();
        }
        
    }

    public override void Enter(FSMCore fsm)
    {
        base.Enter(fsm);
    }
    public override void Exit(FSMCore fsm)
    {
        base.Exit(fsm);
    }
    public class FlySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            AddEvent(0, Fly);
        }

        private void Fly(object data)
        {
            CControler c = (CControler)data;
            // Duration is read from the controller when the first event fires, so the airborne
            // time is whatever FlyTime holds at that moment rather than a fixed value.
            totalTime = c.FlyTime;
            c.CrossFade("Fly_1_loop", 0, 1);
        }
    }
}
/// <summary>
/// Same flow as CommonFly1State; only the looping animation, Fly_2_loop, differs.
/// </summary>
public class CommonFly2State : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new FlySequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        var c = (CControler)fsm.customData;
        if (!c.Status.isDead)
        {
            if (c.QuickGetup)
            {
                fsm.SwitchState<QuickGetUpState>();
            }
            else
            {
                fsm.SwitchState<CommonFlyLandState>();
            }
        }
        else
        {
            fsm.SwitchState<CommonFlyLandState>();
        }

    }
    public class FlySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            AddEvent(0, Fly);
        }

        private void Fly(object data)
        {
            CControler c = (CControler)data;
            totalTime = c.FlyTime;
            c.CrossFade("Fly_2_loop", 0, 1);
        }
    }
}

public class CommonFlyLandState : CAnimaState
{
    /// <summary>
    /// Slide destination, fixed once on Enter and approached from Stay.
    /// </summary>
    public Vector3 targetPos;
    public override void Enter(FSMCore fsm)
    {
        base.Enter(fsm);
        var c = (CControler)fsm.customData;
        // Two units behind the character, opposite CForward, so the landing pushes it backwards.
        targetPos = c.transform.position + -c.CForward * 2;
    }

    public override void Stay(FSMCore fsm, float timeHeap)
    {
        base.Stay(fsm, timeHeap);
        var c = (CControler)fsm.customData;
        // Closes a share of the remaining gap each frame for an ease-out. With timeHeap 0.02 the
        // factor is 0.06, so 6% of the distance is covered. If 3 * timeHeap reaches 1,
        // Vector3.Lerp clamps and the body snaps onto targetPos.
        c.transform.position = Vector3.Lerp(c.transform.position, this.targetPos, 3 * timeHeap);
    }

    public override Sequence GetSequence(object customData)
    {
        var seq = new LandSequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);

        if (!((CControler)fsm.customData).Status.isDead)
        {
            fsm.SwitchState<GetUpState>();
        }
        else
        {
            fsm.SwitchState<DeadState>();
        }
    }
    public class LandSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = 0.4f;
            AddEvent(0, Land);
        }

        private void Land(object data)
        {
            CControler c = (CControler)data;
            // Clears velocity left from the flight so the rigidbody does not keep moving the body
            // while Stay slides it.
            c.rigi.velocity = Vector3.zero;
            c.TriggerAnima("any2float_land", 1);
        }
    }
}
public class DeadState : CAnimaState
{
    /// <summary>
    /// Fade progress from 0 to 1, reset on every Enter.
    /// </summary>
    private float lerp;
    /// <summary>
    /// Progress per second; at 0.5 the fade takes 1 / 0.5 = 2 seconds.
    /// </summary>
    private float speed = 0.5f;
    public override void Enter(FSMCore fsm)
    {
        base.Enter(fsm);
        this.lerp = 0;
    }
    public override void Stay(FSMCore fsm, float timeHeap)
    {
        base.Stay(fsm, timeHeap);
        var c = (CControler)fsm.customData;
        // Only non-player characters fade and are removed; a player's body stays in place.
        if (!c.isPlayer)
        {
            lerp += speed * timeHeap;
            // Alpha falls from 1 to 0 as lerp grows; after one second lerp is 0.5 and alpha is
            // 0.5.
            c.SetAlpha(Mathf.Lerp(1f, 0f, lerp));
            if (lerp >= 1)
            {
                Object.Destroy(c.gameObject);
            }
        }
    }
    public override Sequence GetSequence(object customData)
    {
        var seq = new DeadSequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
    }
    public class DeadSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // Never ends by time, so DeadState is not left through onSequenceEnd.
            totalTime = float.MaxValue;
            AddEvent(0, Dead);
        }

        private void Dead(object data)
        {
            CControler c = (CControler)data;
            c.CrossFade("Lie_loop", 0, 1);
            // Makes the body kinematic so forces and gravity no longer move the corpse.
            c.rigi.isKinematic = true;
        }
    }
}
/// <summary>
/// Plays the die animation for one second, then always moves to DeadState.
/// </summary>
public class Hit2DieStete : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new MySequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        fsm.SwitchState<DeadState>();
    }
    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = 1;
            AddEvent(0, Dead);
        }

        private void Dead(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2die", 1);
        }
    }
}
