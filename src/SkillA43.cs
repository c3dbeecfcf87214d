/*
 * Defines a 100-frame attack state built from three chained animations. GetSequence gives a
 * MySequence the caller's custom data, and InitSequence schedules callbacks at frame offsets; each
 * callback casts its data argument back to CControler. The SkillA42 opener hits once and holds
 * both fighters with an uneven freeze. Then four attack9 strikes with matching slash effects and
 * light hits are followed by two attack7 phases that lift the target. The SkillA43 finisher
 * alternates hits and short freezes and ends by launching the target. onSequenceEnd restores Idle
 * and switches the FSM to IdleState.
 */
using DG.Tweening;

public class SkillA43 : CAttackState
{
    /// <summary>
    /// Every scheduled callback casts its data argument to CControler, so the object passed to
    /// SetCustomData here is expected to be the controller.
    /// </summary>
    public override Sequence GetSequence(object customData)
    {
        MySequence seq = new MySequence();
        seq.SetCustomData(customData);
        return seq;
    }

    /// <summary>
    /// Reads the controller from the FSM's own customData, not from the sequence. It sets Idle back
    /// after the Play callbacks set the motion to an empty string, then leaves the attack for
    /// IdleState.
    /// </summary>
    public override void onSequenceEnd(FSMCore fsm)
    {
        CControler controler = (CControler)fsm.customData;
        controler.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();

            // The last scheduled event, OtherFly, is at frame 88, so twelve frames of the
            // 100-frame timeline remain after it.
            totalTime = Utils.Frame2Second(100);

            // Opening: SkillA42 starts at frame 0 and a first light hit lands at frame 8. Freeze2
            // at frame 10 then holds the attacker for 0.5 and the target for 0.8.
            AddEvent(Utils.Frame2Second(0), PlayAttack2);
            AddEvent(Utils.Frame2Second(8), OtherHit1);
            AddEvent(Utils.Frame2Second(10), Freeze2);

            // Four strikes alternate attack9_1 and attack9_2 at frames 13, 20, 26 and 33, six or
            // seven frames apart.
            AddEvent(Utils.Frame2Second(13), PlayAttack91);
            AddEvent(Utils.Frame2Second(20), PlayAttack92);
            AddEvent(Utils.Frame2Second(26), PlayAttack91);
            AddEvent(Utils.Frame2Second(33), PlayAttack92);

            // attack7 at 39 and attack7_2 at 59 start twenty frames apart, and each gets an
            // OtherFloat lift ten frames later, at 49 and 69.
            AddEvent(Utils.Frame2Second(39), PlayAttack71);
            AddEvent(Utils.Frame2Second(59), PlayAttack72);

            // The finishing SkillA43 animation and its trail effect are both scheduled at frame
            // 75.
            AddEvent(Utils.Frame2Second(75), PlayAttack3);
            AddEvent(Utils.Frame2Second(75), EffectTrail);

            // Left and right slashes share frames 13, 20, 26 and 33 with the attack9_1 and
            // attack9_2 triggers, so each slash matches its strike.
            AddEvent(Utils.Frame2Second(13), Effect1);
            AddEvent(Utils.Frame2Second(20), Effect2);
            AddEvent(Utils.Frame2Second(26), Effect1);
            AddEvent(Utils.Frame2Second(33), Effect2);

            // Light hits trail each slash by two or three frames (15, 23, 30, 35) and alternate
            // CommonHit2State and CommonHit1State.
            AddEvent(Utils.Frame2Second(15), OtherHit2);
            AddEvent(Utils.Frame2Second(23), OtherHit1);
            AddEvent(Utils.Frame2Second(30), OtherHit2);
            AddEvent(Utils.Frame2Second(35), OtherHit1);

            AddEvent(Utils.Frame2Second(49), OtherFloat);
            AddEvent(Utils.Frame2Second(69), OtherFloat);

            // Finisher: a hit lands on each even frame from 80 to 86, alternating Hit1 and Hit2.
            // Each hit gets a 0.1 freeze on the next odd frame, and OtherFly launches the target
            // at 88.
            AddEvent(Utils.Frame2Second(80), OtherHit1);
            AddEvent(Utils.Frame2Second(81), Freeze);
            AddEvent(Utils.Frame2Second(82), OtherHit2);
            AddEvent(Utils.Frame2Second(83), Freeze);
            AddEvent(Utils.Frame2Second(84), OtherHit1);
            AddEvent(Utils.Frame2Second(85), Freeze);
            AddEvent(Utils.Frame2Second(86), OtherHit2);
            AddEvent(Utils.Frame2Second(87), Freeze);
            AddEvent(Utils.Frame2Second(88), OtherFly);
            // This freeze is registered last but scheduled at frame 70, one frame after the second
            // OtherFloat at 69, not among the finisher frames.
            AddEvent(Utils.Frame2Second(70), Freeze);
        }
        void PlayAttack1(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack1", 1.5f);
        }
        /// <summary>
        /// Each Play callback used here triggers its animation and then sets the motion to an empty
        /// string, which stays until onSequenceEnd sets Idle.
        /// </summary>
        void PlayAttack2(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2SkillA42");
            controler.SetAnimateMotion("");
        }
        void PlayAttack3(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2SkillA43");
            controler.SetAnimateMotion("");
        }
        void PlayAttack91(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack9_1");
            controler.SetAnimateMotion("");
        }
        void PlayAttack92(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack9_2");
            controler.SetAnimateMotion("");
        }
        void PlayAttack71(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack7");
            controler.SetAnimateMotion("");
        }
        void PlayAttack72(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack7_2");
            controler.SetAnimateMotion("");
        }
        void PlayAttack73(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack7_3");
            controler.SetAnimateMotion("");
        }
        void CharEffect(object data)
        {
            CControler controler = (CControler)data;
        }
        /// <summary>
        /// Light hit: puts the target in CommonHit1State with 1, deals damage with the false flag,
        /// spawns a light punch effect on the target and gives PlaySound six names. OtherHit2
        /// differs only in the state name.
        /// </summary>
        void OtherHit1(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherHit("CommonHit1State", 1);
            controler.DoDamageToOther(false);
            controler.OtherEffect("CartoonyPunchLight,0,1,0", true, 1);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6");

        }
        void OtherHit2(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherHit("CommonHit2State", 1);
            controler.DoDamageToOther(false);
            controler.OtherEffect("CartoonyPunchLight,0,1,0", true, 1);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6");
        }
        void Effect1(object data)
        {
            CControler controler = (CControler)data;
            controler.SelfEffect("SwordSlashThickRed_Left,0,1,0", true);
        }
        void Effect2(object data)
        {
            CControler controler = (CControler)data;
            controler.SelfEffect("SwordSlashThickRed_Right,0,1,0", true);
        }
        void EffectTrail(object data)
        {
            CControler controler = (CControler)data;
            controler.SelfEffect("Trail,0,0.5,0", false, 1f, true);
        }
        /// <summary>
        /// Equal 0.1 stop on both fighters, used between the finisher hits and at frame 70. Freeze2
        /// is the longer, uneven one at frame 10.
        /// </summary>
        void Freeze(object data)
        {
            CControler controler = (CControler)data;
            controler.FreezeSelf(0.1f);
            controler.FreezeOther(0.1f);
        }
        void Freeze2(object data)
        {
            CControler controler = (CControler)data;
            controler.FreezeSelf(0.5f);
            controler.FreezeOther(0.8f);
        }
        void Move(object data)
        {
            CControler controler = (CControler)data;
            controler.MoveTo(controler.transform.position + 1.5f * controler.CForward, Utils.Frame2Second(11));
        }
        /// <summary>
        /// Runs at frames 49 and 69: a "2,1.5" lift on the target with its own effect and seven
        /// sound names, and damage with the false flag.
        /// </summary>
        void OtherFloat(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherEffect("CartoonyFightAction2,0,1,0", true, 1f);
            controler.OtherFloat("2,1.5", true);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6", "PUNCH7");
            controler.DoDamageToOther(false);
        }
        /// <summary>
        /// The only callback in this sequence that shakes the camera and passes true to
        /// DoDamageToOther. It sends the target into CommonFly2State with 5 and 0.4.
        /// </summary>
        void OtherFly(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherFly("CommonFly2State", 5f, 0.4f, true);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6");
            controler.OtherEffect("CartoonyPunchHeavy,0,1,0", true, 1f);
            controler.DoCameraShake();
            controler.DoDamageToOther(true);
        }
    }
}
