/*
 * Plays a three-swing sword combo as a 57-frame timed sequence on the attacking CControler, ending
 * with an OtherFly strike at frame 47. GetSequence creates a new MySequence carrying the caller's
 * custom data. InitSequence registers the swing animations, slash effects and hits, and each
 * callback casts its argument to CControler. When the sequence ends, onSequenceEnd reads the
 * controller from the state machine's custom data, sets the Idle motion and switches to IdleState.
 */
using UnityEngine;

public class SkillState9 : CAttackState
{
    public override Sequence GetSequence(object customData = null)
    {
        MySequence myS = new MySequence();
        myS.SetCustomData(customData);
        return myS;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        CControler ctrler = (CControler) fsm.customData;
        ctrler.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence ()
        {
            base.InitSequence ();
            // With 57 frames in total and the last event at frame 47, ten frames pass after the
            // final strike before the sequence ends.
            totalTime = Utils.Frame2Second (57, 1f);

            // Swing triggers run at frames 0, 12, 21, 33 and 42. They alternate any2attack9_1 and
            // any2attack9_2, and the last one uses any2attack9_3.
            AddEvent (Utils.Frame2Second (0, 1f), PlayAttack1);
            AddEvent (Utils.Frame2Second (12, 1f), PlayAttack2);
            AddEvent (Utils.Frame2Second (21, 1f), PlayAttack1);
            AddEvent (Utils.Frame2Second (33, 1f), PlayAttack2);
            AddEvent (Utils.Frame2Second (42, 1f), PlayAttack3);
            // Slash effects follow the swing frames, except the first (written 01), which comes
            // one frame after its trigger. Effect1 uses the left slash and Effect2 the right, and
            // the final swing reuses Effect1.
            AddEvent (Utils.Frame2Second (01, 1f), Effect1);
            AddEvent (Utils.Frame2Second (12, 1f), Effect2);
            AddEvent (Utils.Frame2Second (21, 1f), Effect1);
            AddEvent (Utils.Frame2Second (33, 1f), Effect2);
            AddEvent (Utils.Frame2Second (42, 1f), Effect1);
            // Each hit lands five frames after its swing, except the first, which lands six frames
            // after. OtherHit1 and OtherHit2 alternate at frames 6, 17, 26 and 38, and OtherFly
            // follows at frame 47.
            AddEvent (Utils.Frame2Second (06, 1f), OtherHit1);
            AddEvent (Utils.Frame2Second (17, 1f), OtherHit2);
            AddEvent (Utils.Frame2Second (26, 1f), OtherHit1);
            AddEvent (Utils.Frame2Second (38, 1f), OtherHit2);
            AddEvent (Utils.Frame2Second (47, 1f), OtherFly);
        }

        void PlayAttack1(object data){
            CControler attacker = (CControler) data;
            attacker.TriggerAnima("any2attack9_1", 1.0f);
            // Every swing callback sets the animate motion right after its trigger, and
            // onSequenceEnd later sets it to Idle.
            attacker.SetAnimateMotion("");
        }

        void PlayAttack2(object data){
            CControler attacker = (CControler) data;
            attacker.TriggerAnima("any2attack9_2", 1.0f);
            attacker.SetAnimateMotion("");
        }

        void PlayAttack3(object data){
            CControler attacker = (CControler) data;
            attacker.TriggerAnima("any2attack9_3", 1.0f);
            attacker.SetAnimateMotion("");
        }

        void CharEffect(object data){
            CControler attacker = (CControler) data;
            attacker.ShowCharEffect("Skill8CharEffect",0.5f,new Vector2(0,300),"MagicChargeYellow,0,1,0",0.5f);
        }

        void OtherHit1(object data){
            CControler attacker = (CControler) data;
            // Unlike SkillC31, this hit passes 1.5f to OtherHit rather than 0.5f. It also calls
            // DoDamageToOther(false) before spawning the punch effect.
            attacker.OtherHit ("CommonHit1State", 1.5f);
            attacker.DoDamageToOther (false);
            attacker.OtherEffect ("CartoonyPunchLight,0,1,0", true, 1,false);

            attacker.PlaySound("PUNCH1","PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6");
        }

        void OtherHit2(object data){
            CControler attacker = (CControler) data;
            // This is identical to OtherHit1 apart from the CommonHit2State reaction. The two
            // alternate across the four hits.
            attacker.OtherHit ("CommonHit2State", 1.5f);
            attacker.DoDamageToOther (false);
            attacker.OtherEffect ("CartoonyPunchLight,0,1,0", true, 1,false);

            attacker.PlaySound("PUNCH1","PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6");
        }

        void Effect1(object data){
            CControler attacker = (CControler) data;
            attacker.SelfEffect ("SwordSlashThickRed_Left,0,1,0", true);
        }

        void Effect2(object data){
            CControler attacker = (CControler) data;
            attacker.SelfEffect ("SwordSlashThickRed_Right,0,1,0", true);
        }

        void Freeze(object data){
            CControler attacker = (CControler) data;
            attacker.FreezeSelf (0.25f);
            attacker.FreezeOther (0.25f);
        }

        void Move(object data){
            CControler attacker = (CControler) data;
            attacker.MoveTo (attacker.transform.position + 1.5f*attacker.CForward, Utils.Frame2Second(11, 1f));
        }

        void OtherFly(object data){
            CControler attacker = (CControler) data;
            // The fly call passes 0.4f, while every other skill in this group passes 0.3f. The
            // sound call here lists six punch clip names.
            attacker.OtherFly( "CommonFly2State" , 5f, 0.4f, true);
            attacker.PlaySound("PUNCH1","PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6");
            attacker.OtherEffect("CartoonyPunchHeavy,0,1,0", true, 1,false);
            // The camera shake comes just before the damage call, the same order SkillC31 through
            // SkillC43 use in their OtherFly callbacks.
            attacker.DoCameraShake ();
            attacker.DoDamageToOther (true);
        }
    }
}
