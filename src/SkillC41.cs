/// <summary>
/// Defines a skill state built around one heavy strike inside a 41-frame sequence. At frame 0 it
/// triggers the attack animation with a yellow explosion on the attacker, and at frame 15 it calls
/// OtherFly. GetSequence creates a new MySequence with the caller's custom data. onSequenceEnd
/// reads the controller from the state machine's custom data, sets the Idle motion and switches to
/// IdleState.
/// </summary>
public class SkillC41 : CAttackState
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
			// The 41-frame total leaves 26 frames after the strike at frame 15 before the sequence
			// ends.
			totalTime = Utils.Frame2Second(41, 1f);

			AddEvent (Utils.Frame2Second (0, 1f), PlayAttack);
			AddEvent (Utils.Frame2Second (5, 1f), CharEffect);
			AddEvent (Utils.Frame2Second (15, 1f), OtherFly);
		}

		void PlayAttack(object data){
			CControler attacker = (CControler) data;
			attacker.TriggerAnima("any2SkillC41", 1.0f);
			// The extra argument 2 comes after the flag, in the same position where SkillC22's
			// effects pass 2.
			attacker.SelfEffect("MegaExplosionYellow,0,1,0",true,2);
		}

		void Effect(object data){
			CControler attacker = (CControler) data;
			attacker.SelfEffect("effect_skillC31,0,1.3,5",true);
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
			// This is the only callback that deals damage. The CommonFly2State reaction, heavy
			// punch effect, camera shake, DoDamageToOther(true) and the BOMB1 sound all happen on
			// frame 15.
			attacker.OtherFly( "CommonFly2State" , 5f, 0.3f, true);

			attacker.OtherEffect("CartoonyPunchHeavy,0,0.05,0", true, 1,false);
			attacker.DoCameraShake ();
			attacker.DoDamageToOther (true);

			attacker.PlaySound("BOMB1");
		}
	}
}
