/// <summary>
/// Defines a skill state that plays a 40-frame combo on the attacking CControler. Frame 0 triggers
/// the attack animation and a charge effect. Frame 10 adds an effect_skillC32 self effect with a
/// choice of laser clips. Five alternating hits follow, ending in an OtherFly strike at frame 35.
/// GetSequence creates a new MySequence with the caller's custom data. onSequenceEnd reads the
/// controller from the state machine's custom data, sets the Idle motion and switches to IdleState.
/// </summary>
public class SkillC32 : CAttackState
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
			totalTime = Utils.Frame2Second(40, 1f);

			AddEvent (Utils.Frame2Second (0, 1f), PlayAttack);
			AddEvent (Utils.Frame2Second (10, 1f), Effect);
			// The hits alternate OtherHit1 and OtherHit2 at frames 11, 15, 20, 25 and 30; the
			// first gap is four frames and the rest are five. The two callbacks differ only in the
			// hit state they pass, CommonHit1State or CommonHit2State.
			AddEvent (Utils.Frame2Second (11, 1f), OtherHit1);
			AddEvent (Utils.Frame2Second (15, 1f), OtherHit2);
			AddEvent (Utils.Frame2Second (20, 1f), OtherHit1);
			AddEvent (Utils.Frame2Second (25, 1f), OtherHit2);
			AddEvent (Utils.Frame2Second (30, 1f), OtherHit1);
			AddEvent (Utils.Frame2Second (35, 1f), OtherFly);
		}

		void PlayAttack(object data){
			CControler attacker = (CControler) data;
			attacker.TriggerAnima("any2SkillC32", 1.0f);
			attacker.SelfEffect("MagicChargeBlue,0,1,0",true);
		}

		void Effect(object data){
			CControler attacker = (CControler) data;
			// This SelfEffect call adds 1.5f and a final true to the two arguments that PlayAttack
			// passes.
			attacker.SelfEffect("effect_skillC32,0,0.5,4",true, 1.5f, true);

			attacker.PlaySound("LASER1","LASER2","LASER3");
		}

		void Effect2(object data){
			CControler attacker = (CControler) data;
			attacker.SelfEffect("effect_skillC33,0,1,0",true);
		}

		void CharEffect(object data){
			CControler attacker = (CControler) data;
		}

		void OtherHit1(object data){
			CControler attacker = (CControler) data;
			attacker.OtherHit ("CommonHit1State", 0.5f);
			attacker.OtherEffect ("CartoonyPunchLight,0,1,0", true, 1,false);
			attacker.DoDamageToOther ();

			attacker.PlaySound("PUNCH1","PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6","PUNCH7");
		}

		void OtherHit2(object data){
			CControler attacker = (CControler) data;
			attacker.OtherHit ("CommonHit2State", 0.5f);
			attacker.OtherEffect ("CartoonyPunchLight,0,1,0", true, 1,false);
			attacker.DoDamageToOther ();

			attacker.PlaySound("PUNCH1","PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6","PUNCH7");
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
			// The strike that ends the combo lands at frame 35, five frames before the 40-frame
			// total. It combines the fly reaction, a heavy punch effect, a camera shake and
			// DoDamageToOther(true).
			attacker.OtherFly( "CommonFly2State" , 5f, 0.3f, true);

			attacker.OtherEffect("CartoonyPunchHeavy,0,0.05,0", true, 1,false);
			attacker.DoCameraShake ();
			attacker.DoDamageToOther (true);

			attacker.PlaySound("PUNCH3");
		}
	}
}
