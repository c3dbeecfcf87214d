/*
 * Defines three single-strike attack states. Their sequences schedule the attack animation, the
 * hit or launch of the other character, damage, sounds, effects and hit-stop by frame counts
 * converted with Utils.Frame2Second. The first only staggers the target, the second knocks it into
 * CommonFly1State, and the third staggers it and then launches it. Each one ends by clearing the
 * animate motion and switching to IdleState.
 */
using UnityEngine;

public class SkillA11 : CAttackState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new MySequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        var c = (CControler)fsm.customData;
        // Passes an empty motion name before returning to idle; the skills in Skill02.cs pass Idle
        // here instead.
        c.SetAnimateMotion("");
        fsm.SwitchState<IdleState>();
    }
    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = Utils.Frame2Second(20);
            AddEvent(Utils.Frame2Second(0), PlayAnima);
            // Frame 8 is two frames before the hit at frame 10, so the guide can start before the
            // blow lands.
            AddEvent(Utils.Frame2Second(8), BlockGuide);//检查格挡引导
            AddEvent(Utils.Frame2Second(10), OtherHit);
            AddEvent(Utils.Frame2Second(10), Freeze);
        }
        private void PlayAnima(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2attack1", 1);
        }
        private void OtherHit(object data)
        {
            CControler c = (CControler)data;
            // Staggers the other character into CommonHit1State with 2.5f, applies damage and
            // passes seven punch sound names to PlaySound.
            c.OtherHit("CommonHit1State", 2.5f);
            c.DoDamageToOther();
            c.PlaySound(new[] { "PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6", "PUNCH7" });
        }
        private void Freeze(object data)
        {
            CControler c = (CControler)data;
            c.OtherEffect("CartoonyFightAction2,0,1,0");
        }
        private void BlockGuide(object data)
        {
            CControler c = (CControler)data;
            // Runs only for a non-player attacker, only in the scene level whose LevelID is 20,
            // and only while the blocking guide is not yet finished.
            if (!c.isPlayer)
            {
                if (MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().LevelID == 20)
                {
                    if (!MonoSinglton<GuideManager>.Instance.isFinishConditionGuide(GuideManager.ConditionGuideState.BlockingGuide))
                        MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.BlockingGuide);
                }
            }
        }
    }
}
public class SkillA12 : CAttackState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new MySequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        var c = (CControler)fsm.customData;
        c.SetAnimateMotion("");
        fsm.SwitchState<IdleState>();
    }
    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = Utils.Frame2Second(20);
            AddEvent(Utils.Frame2Second(0), PlayAnima);
            // Self effect at frame 10, the launch one frame later, and the hit-stop one frame
            // after that.
            AddEvent(Utils.Frame2Second(10), Effect);
            AddEvent(Utils.Frame2Second(11), OtherHit);
            AddEvent(Utils.Frame2Second(12), Freeze);
        }
        private void PlayAnima(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2attack1", 1);
        }
        private void Effect(object data)
        {
            CControler c = (CControler)data;
            c.SelfEffect("SoftPunchHeavy,0.5,0.5,0");
        }
        private void OtherHit(object data)
        {
            CControler c = (CControler)data;
            // Launches the target into CommonFly1State instead of staggering it, passing 6f and
            // 0.5f through to OtherFly.
            c.OtherFly("CommonFly1State", 6f, 0.5f);
            c.DoDamageToOther();
            c.PlaySound(new[] { "PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6", "PUNCH7" });
        }
        private void Freeze(object data)
        {
            CControler c = (CControler)data;
            // Freezes both fighters for 0.1 seconds at once, so attacker and target pause together
            // on impact.
            c.FreezeSelf(0.1f);
            c.FreezeOther(0.1f);
        }
    }
}
public class SkillA13 : CAttackState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new MySequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        var c = (CControler)fsm.customData;
        c.SetAnimateMotion("");
        fsm.SwitchState<IdleState>();
    }
    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = Utils.Frame2Second(25);
            AddEvent(Utils.Frame2Second(0), PlayAnima);
            AddEvent(Utils.Frame2Second(10), Effect);
            AddEvent(Utils.Frame2Second(11), OtherHit);
            // The second blow fires at frame 25, the same value as totalTime, together with the
            // explosion effect on the target.
            AddEvent(Utils.Frame2Second(25), OtherHit2);
            AddEvent(Utils.Frame2Second(25), EffectOther);
        }
        private void PlayAnima(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2attack1", 1);
        }
        private void Effect(object data)
        {
            CControler c = (CControler)data;
            c.SelfEffect("SoftPunchExtreme,0.5,0.5,0");
        }
        private void OtherHit(object data)
        {
            CControler c = (CControler)data;
            c.OtherHit("CommonHit1State", 6f);
            // The first blow calls DoDamageToOther(false); the closing launch at frame 25 calls it
            // with no argument.
            c.DoDamageToOther(false);
            c.PlaySound(new[] { "PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6", "PUNCH7" });
        }
        private void OtherHit2(object data)
        {
            CControler c = (CControler)data;
            c.OtherFly("CommonFly1State", 8, 0.3f);
            c.DoDamageToOther();
            c.PlaySound(new[] { "PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6", "PUNCH7" });
        }
        private void EffectOther(object data)
        {
            CControler c = (CControler)data;
            c.OtherEffect("ShadowExplosion,0,0.5,0");
        }
        private void Freeze(object data)
        {
            CControler c = (CControler)data;
            c.FreezeSelf(0.1f);
            c.FreezeOther(0.1f);
        }
    }
}
