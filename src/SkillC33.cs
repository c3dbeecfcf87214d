/// <summary>
/// Defines a skill state with SkillC32's 40-frame timing, animation and hit pattern, plus an
/// effect_skillC33 self effect on each hit frame. GetSequence creates a new MySequence with the
/// caller's custom data. InitSequence schedules the callbacks, and each one casts its argument to
/// CControler. onSequenceEnd reads the controller from the state machine's custom data, sets the
/// Idle motion and switches to IdleState. Unlike SkillC32, the frame-10 Effect here plays no laser
/// sound.
/// </summary>
public class SkillC33 : CAttackState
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
			// Effect2 is registered at frames 11, 15, 20, 25 and 30, which are the same frames as
			// the hits registered below, so every hit has its own effect_skillC33 burst.
			AddEvent (Utils.Frame2Second (11, 1f), Effect2);
			AddEvent (Utils.Frame2Second (15, 1f), Effect2);
			AddEvent (Utils.Frame2Second (20, 1f), Effect2);
			AddEvent (Utils.Frame2Second (25, 1f), Effect2);
			AddEvent (Utils.Frame2Second (30, 1f), Effect2);
			// The hits alternate OtherHit1 and OtherHit2 from frame 11 to frame 30. OtherFly at
			// frame 35 ends the combo five frames before the 40-frame total.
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
			attacker.SelfEffect("effect_skillC32,0,0.5,4",true, 1.5f, true);
		}

		void Effect2(object data){
			CControler attacker = (CControler) data;
			// This call passes 1 and true after the flag, where Effect passes 1.5f and true.
			attacker.SelfEffect("effect_skillC33,0,0.5,0",true, 1, true);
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
			attacker.OtherFly( "CommonFly2State" , 5f, 0.3f, true);

			attacker.OtherEffect("CartoonyPunchHeavy,0,0.05,0", true, 1,false);
			attacker.DoCameraShake ();
			attacker.DoDamageToOther (true);

			attacker.PlaySound("PUNCH3");
		}
	}
}
