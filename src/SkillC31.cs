/// <summary>
/// Defines a skill state that plays a 22-frame combo on the attacking CControler. It opens with an
/// attack animation and charge effect at frame 0 and a large self effect at frame 10. Four light
/// hits follow, two frames apart, and a finishing OtherFly lands at frame 20. GetSequence creates a
/// new MySequence with the caller's custom data, InitSequence schedules the callbacks, and each
/// callback casts its argument to CControler. When the sequence ends, onSequenceEnd takes the
/// controller from the state machine's custom data, sets the Idle motion and switches to IdleState.
/// </summary>
public class SkillC31 : CAttackState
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
            totalTime = Utils.Frame2Second(22, 1f);

            AddEvent (Utils.Frame2Second (0, 1f), PlayAttack);
            AddEvent (Utils.Frame2Second (5, 1f), CharEffect);
            AddEvent (Utils.Frame2Second (10, 1f), Effect);
            // OtherHit1 is registered four times, at frames 11, 13, 15 and 17, starting one frame
            // after the frame-10 effect. OtherFly follows at frame 20, two frames before the
            // 22-frame total.
            AddEvent (Utils.Frame2Second (11, 1f), OtherHit1);
            AddEvent (Utils.Frame2Second (13, 1f), OtherHit1);
            AddEvent (Utils.Frame2Second (15, 1f), OtherHit1);
            AddEvent (Utils.Frame2Second (17, 1f), OtherHit1);
            AddEvent (Utils.Frame2Second (20, 1f), OtherFly);
        }

        void PlayAttack(object data){
            CControler attacker = (CControler) data;
            attacker.TriggerAnima("any2attack5", 1.0f);
            attacker.SelfEffect("MagicChargeBlue,0,1,0",true);
        }

        void Effect(object data){
            CControler attacker = (CControler) data;

            attacker.SelfEffect("effect_skillC31,0,1.2,4.5",true);
        }

        void CharEffect(object data){
            CControler attacker = (CControler) data;
        }

        void OtherHit1(object data){
            CControler attacker = (CControler) data;
            attacker.OtherHit ("CommonHit1State", 0.5f);
            attacker.OtherEffect ("CartoonyPunchLight,0,1,0", true, 1,false);
            attacker.DoDamageToOther ();

            // Seven clip names are passed to PlaySound here, while the finishing strike passes
            // only PUNCH3.
            attacker.PlaySound("PUNCH1","PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6","PUNCH7");
        }

        void OtherHit2(object data){
            CControler attacker = (CControler) data;
            attacker.OtherHit ("CommonHit2State", 0.5f);
            attacker.OtherEffect ("CartoonyPunchLight,0,0.1,0", true, 1,false);
            attacker.DoDamageToOther (true);
        }

        void Freeze(object data){
            CControler attacker = (CControler) data;
            attacker.FreezeSelf (0.15f);
            attacker.FreezeOther (0.15f);
        }

        void Move(object data){
            CControler attacker = (CControler) data;
            attacker.MoveTo (attacker.transform.position + 1.5f*attacker.CForward, Utils.Frame2Second(11, 1f));
        }

        void OtherFly(object data){
            CControler attacker = (CControler) data;
            // The finishing strike differs from OtherHit1: it uses the CommonFly2State reaction, a
            // heavy punch effect and a camera shake, and it passes true to DoDamageToOther where
            // the light hits pass no argument.
            attacker.OtherFly( "CommonFly2State" , 5f, 0.3f, true);

            attacker.OtherEffect("CartoonyPunchHeavy,0,0.05,0", true, 1,false);
            attacker.DoCameraShake ();
			attacker.DoDamageToOther (true);

            attacker.PlaySound("PUNCH3");
        }
    }
}
