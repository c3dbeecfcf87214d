/// <summary>
/// Defines a skill state with the same 41-frame timing and any2SkillC41 animation as SkillC41,
/// adding an effect_skillC42 self effect that fires together with the strike at frame 15.
/// GetSequence creates a new MySequence with the caller's custom data. onSequenceEnd reads the
/// controller from the state machine's custom data, sets the Idle motion and switches to IdleState.
/// </summary>
public class SkillC42 : CAttackState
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
			// Effect and OtherFly share frame 15, so the effect_skillC42 self effect starts on the
			// same frame the target is struck. The CharEffect at frame 5 is registered after them,
			// even though its time is earlier.
			AddEvent (Utils.Frame2Second (15, 1f), Effect);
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
			// As in SkillC41, this single strike carries the fly reaction, heavy punch effect,
			// camera shake, DoDamageToOther(true) and the BOMB1 sound.
			attacker.OtherFly( "CommonFly2State" , 5f, 0.3f, true);

			attacker.OtherEffect("CartoonyPunchHeavy,0,0.05,0", true, 1,false);
			attacker.DoCameraShake ();
			attacker.DoDamageToOther (true);

			attacker.PlaySound("BOMB1");
		}
	}
}
