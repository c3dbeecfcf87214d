/*
 * Defines three kick-combo attack states of growing length that share one pattern: each stage
 * triggers an attack animation, and a hit follows a few frames later, with frames converted by
 * Utils.Frame2Second. The second and third combos end with a launch into CommonFly1State, followed
 * one frame later by a hit-stop that freezes both fighters for 0.15 seconds. Events are registered
 * grouped by kind, not in time order. When the sequence ends, each state sets the animate motion
 * to Idle and switches to IdleState.
 */
using DG.Tweening;
using UnityEngine;

public class SkillA21 : CAttackState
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
        c.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }
    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // 38 frames in total. Stage one triggers at frame 0 and its hit lands at 6; stage two
            // triggers at 18 and its hit lands at 23, five frames after its animation in both
            // cases.
            totalTime = Utils.Frame2Second(38);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(18), PlayAttack2);
            AddEvent(Utils.Frame2Second(6), OtherHit);
            AddEvent(Utils.Frame2Second(23), OtherHit2);
        }
        private void PlayAttack(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA21", 1);
        }
        private void PlayAttack2(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA22", 1);
        }
        private void OtherHit(object data)
        {
            CControler c = (CControler)data;
            c.OtherHit("CommonHit1State", 1f);
            c.OtherEffect("CartoonyPunchLight,0,1,0");
            // Opening hits call DoDamageToOther(false); the combo's last hit calls it without an
            // argument.
            c.DoDamageToOther(false);
            c.PlaySound(new[] { "KICK1", "KICK2", "KICK3", "KICK4" });
        }
        private void OtherHit2(object data)
        {
            CControler c = (CControler)data;
            // The closing hit of this short combo uses CommonHit2State with 3f, a larger value
            // than the opener's 1f.
            c.OtherHit("CommonHit2State", 3f);
            c.OtherEffect("CartoonyPunchLight,0,1,0");
            c.DoDamageToOther();
            c.PlaySound(new[] { "KICK1", "KICK2", "KICK3", "KICK4" });
        }
        private void Freeze(object data)
        {
            CControler c = (CControler)data;
            c.FreezeSelf(.15f);
            c.FreezeOther(.15f);
        }
        private void Move(object data)
        {
            CControler c = (CControler)data;
            c.MoveTo(c.transform.position + 1.5f * c.CForward, Utils.Frame2Second(11));
        }
        private void OtherFly(object data)
        {
            CControler c = (CControler)data;
            c.OtherFly("CommonFly1State", 5, 0.2f);
            c.OtherEffect("CartoonyPunchHeavy,0,1,0");
            c.PlaySound(new[] { "KICK2" });
            c.DoDamageToOther();
        }
    }
}
public class SkillA22 : CAttackState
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
        c.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }
    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // 64 frames: the same two stages as SkillA21, then a third animation at frame 36 whose
            // launch lands 11 frames later at 47, with the hit-stop at 48.
            totalTime = Utils.Frame2Second(64);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(18), PlayAttack2);
            AddEvent(Utils.Frame2Second(36), PlayAttack3);
            AddEvent(Utils.Frame2Second(6), OtherHit);
            AddEvent(Utils.Frame2Second(23), OtherHit2);
            AddEvent(Utils.Frame2Second(47), OtherFly);
            AddEvent(Utils.Frame2Second(48), Freeze);
        }
        private void PlayAttack(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA21", 1);
        }
        private void PlayAttack2(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA22", 1);
        }
        private void PlayAttack3(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA23", 1);
        }
        private void OtherHit(object data)
        {
            CControler c = (CControler)data;
            c.OtherHit("CommonHit1State", 1f);
            c.OtherEffect("CartoonyPunchLight,0,1,0");
            c.DoDamageToOther(false);
            c.PlaySound(new[] { "KICK1", "KICK2", "KICK3", "KICK4" });
        }
        private void OtherHit2(object data)
        {
            CControler c = (CControler)data;
            // Here the second hit is mid-combo, so it passes 1f and DoDamageToOther(false), unlike
            // SkillA21's closing hit.
            c.OtherHit("CommonHit2State", 1f);
            c.OtherEffect("CartoonyPunchLight,0,1,0");
            c.DoDamageToOther(false);
            c.PlaySound(new[] { "KICK1", "KICK2", "KICK3", "KICK4" });
        }
        private void Freeze(object data)
        {
            CControler c = (CControler)data;
            // Both fighters pause for 0.15 seconds, one frame after the launch.
            c.FreezeSelf(.15f);
            c.FreezeOther(.15f);
        }
        private void Move(object data)
        {
            CControler c = (CControler)data;
            c.MoveTo(c.transform.position + 1.5f * c.CForward, Utils.Frame2Second(11));
        }
        private void OtherFly(object data)
        {
            CControler c = (CControler)data;
            // Sends the target into CommonFly1State with 5 and 0.2f, shows the heavy punch effect,
            // plays the single KICK2 sound, then deals the no-argument damage that ends the combo.
            c.OtherFly("CommonFly1State", 5, 0.2f);
            c.OtherEffect("CartoonyPunchHeavy,0,1,0");
            c.PlaySound(new[] { "KICK2" });
            c.DoDamageToOther();
        }
    }
}
public class SkillA23 : CAttackState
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
        c.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }
    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // 80 frames. The second stage is replayed at frames 18, 36 and 48 with a rising second
            // argument of 1, 1.5 and 2. The gap to each following hit shrinks from 5 frames (18 to
            // 23) to 4 (36 to 40) to 3 (48 to 51). The finisher triggers at 58 and launches at 70.
            totalTime = Utils.Frame2Second(80);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(18), PlayAttack2);
            AddEvent(Utils.Frame2Second(36), PlayAttack2_2);
            AddEvent(Utils.Frame2Second(48), PlayAttack2_3);
            AddEvent(Utils.Frame2Second(58), PlayAttack3);
            AddEvent(Utils.Frame2Second(6), OtherHit);
            AddEvent(Utils.Frame2Second(23), OtherHit2);
            // OtherHit2 is registered three times, once after each replay of the second stage.
            AddEvent(Utils.Frame2Second(40), OtherHit2);
            AddEvent(Utils.Frame2Second(51), OtherHit2);
            AddEvent(Utils.Frame2Second(70), OtherFly);
            AddEvent(Utils.Frame2Second(71), Freeze);
        }
        private void PlayAttack(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA21", 1);
        }
        private void PlayAttack2(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA22", 1f);
        }
        private void PlayAttack2_2(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA22", 1.5f);
        }
        private void PlayAttack2_3(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA22", 2f);
        }
        private void PlayAttack3(object data)
        {
            CControler c = (CControler)data;
            c.TriggerAnima("any2SkillA23", 1);
        }
        private void OtherHit(object data)
        {
            CControler c = (CControler)data;
            // Every hit in this longer combo passes 0.5f, half of SkillA22's value, and
            // DoDamageToOther(false), leaving the no-argument damage call to the launch.
            c.OtherHit("CommonHit1State", 0.5f);
            c.OtherEffect("CartoonyPunchLight,0,1,0");
            c.DoDamageToOther(false);
            c.PlaySound(new[] { "KICK1", "KICK2", "KICK3", "KICK4" });
        }
        private void OtherHit2(object data)
        {
            CControler c = (CControler)data;
            c.OtherHit("CommonHit2State", 0.5f);
            c.OtherEffect("CartoonyPunchLight,0,1,0");
            c.DoDamageToOther(false);
            c.PlaySound(new[] { "KICK1", "KICK2", "KICK3", "KICK4" });
        }
        private void Freeze(object data)
        {
            CControler c = (CControler)data;
            // Hit-stop at frame 71, one frame after the launch at 70.
            c.FreezeSelf(.15f);
            c.FreezeOther(.15f);
        }
        private void Move(object data)
        {
            CControler c = (CControler)data;
            c.MoveTo(c.transform.position + 1.5f * c.CForward, Utils.Frame2Second(11));
        }
        private void OtherFly(object data)
        {
            CControler c = (CControler)data;
            c.OtherFly("CommonFly1State", 5, 0.2f);
            c.OtherEffect("CartoonyPunchHeavy,0,1,0");
            c.PlaySound(new[] { "KICK2" });
            c.DoDamageToOther();
        }
    }
}
