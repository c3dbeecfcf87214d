/// <summary>
/// Defines a skill state with SkillC42's 41-frame timing, animation and single strike, adding a
/// second self effect, effect_skillC43, on frame 15. GetSequence creates a new MySequence with the
/// caller's custom data, and each scheduled callback casts its argument to CControler.
/// onSequenceEnd reads the controller from the state machine's custom data, sets the Idle motion
/// and switches to IdleState.
/// </summary>
public class SkillC43 : CAttackState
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
			totalTime = Utils.Frame2Second(41, 1f);

			AddEvent (Utils.Frame2Second (0, 1f), PlayAttack);
			// Three events share frame 15 (Effect, Effect2 and OtherFly), so both self effects and
			// the strike start on the same frame.
			AddEvent (Utils.Frame2Second (15, 1f), Effect);
			AddEvent (Utils.Frame2Second (15, 1f), Effect2);
			AddEvent (Utils.Frame2Second (5, 1f), CharEffect);
			AddEvent (Utils.Frame2Second (15, 1f), OtherFly);
		}

		void PlayAttack(object data){
			CControler attacker = (CControler) data;
			attacker.TriggerAnima("any2SkillC41", 1.0f);
			attacker.SelfEffect("MegaExplosionYellow,0,1,0",true,2);
		}

		void Effect(object data){
			CControler attacker = (CControler) data;
			attacker.SelfEffect("effect_skillC42,0,2,0",true);
		}

		void Effect2(object data){
			CControler attacker = (CControler) data;
			// Unlike Effect, this call passes false and then 2, the same pair that SkillC22's
			// EffectClock passes.
			attacker.SelfEffect("effect_skillC43,0,2,0",false,2);
		}


		void CharEffect(object data){
			CControler attacker = (CControler) data;
		}

		void OtherHit1(object data){
			CControler attacker = (CControler) data;
			attacker.OtherHit ("CommonHit1State", 0.5f);
			attacker.OtherEffect ("CartoonyPunchLight,0,1,0", true, 1,false);
			attacker.DoDamageToOther ();

			attacker.PlaySound("PUNCH1");
		}

		void OtherHit2(object data){
			CControler attacker = (CControler) data;
			attacker.OtherHit ("CommonHit2State", 0.5f);
			attacker.OtherEffect ("CartoonyPunchLight,0,0.1,0", true, 1,false);
			attacker.DoDamageToOther (true);

			attacker.PlaySound("PUNCH2");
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
			// This is the only damaging callback. It runs at frame 15 and leaves 26 of the 41
			// frames after the strike.
			attacker.OtherFly( "CommonFly2State" , 5f, 0.3f, true);

			attacker.OtherEffect("CartoonyPunchHeavy,0,0.05,0", true, 1,false);
			attacker.DoCameraShake ();
			attacker.DoDamageToOther (true);

			attacker.PlaySound("BOMB1");
		}
	}
}
