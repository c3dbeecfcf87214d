/// <summary>
/// Defines a skill state whose attack runs as a 22-frame sequence of timed callbacks on the
/// attacking CControler, with each frame number turned into seconds by Utils.Frame2Second using a
/// factor of 1. GetSequence builds a new MySequence and passes it the caller's custom data.
/// InitSequence schedules the callbacks, and each one casts its argument to CControler. When the
/// sequence finishes, onSequenceEnd reads the controller from the state machine's custom data, sets
/// the Idle motion and switches to IdleState. The single hit lands at frame 17, after a clock
/// effect at 13, a body slam with camera shake at 15 and a rocket muzzle effect on the target at
/// 16.
/// </summary>
public class SkillC22 : CAttackState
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
			// The last event fires at frame 17 of 22, so five frames pass after the hit before the
			// sequence ends.
			totalTime = Utils.Frame2Second(22, 1f);

			AddEvent (Utils.Frame2Second (0, 1f), PlayAttack);
			AddEvent (Utils.Frame2Second (6, 1f), CharEffect);
			AddEvent (Utils.Frame2Second (13, 1f), EffectClock);
			AddEvent (Utils.Frame2Second (15, 1f), Effect);
			AddEvent (Utils.Frame2Second (16, 1f), OtherEffect);
			AddEvent (Utils.Frame2Second (17, 1f), OtherHit1);
		}

		void PlayAttack(object data){
			CControler attacker = (CControler) data;
			attacker.TriggerAnima("any2SkillC21", 1.0f);
			attacker.SelfEffect("MagicChargeBlue,0,0.5,0", false, 0.5f, true);
		}

		void EffectClock(object data){
			CControler attacker = (CControler) data;
			attacker.SelfEffect("Clock,0,1.5,0", false, 2);
		}

		void Effect(object data){
			CControler attacker = (CControler) data;
			attacker.SelfEffect("CartoonyBodySlam,0,0,0", false, 2);
			attacker.DoCameraShake ();

			attacker.PlaySound("BOMB1");
		}

		void OtherEffect(object data){
			CControler attacker = (CControler) data;
			attacker.OtherEffect("RocketMuzzleBlue,0,0,0", false, 2);
		}

		void CharEffect(object data){
			CControler attacker = (CControler) data;
		}

		void OtherHit1(object data){
			CControler attacker = (CControler) data;
			// The float string here is "2,0", while SkillC23's closing hit passes "2,2". This call
			// comes before DoDamageToOther, the same order SkillC23 uses.
			attacker.OtherFloat("2,0", true);
			attacker.DoDamageToOther ();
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
			attacker.OtherFly( "CommonFly2State" , 5f, 0.3f, true);

			attacker.OtherEffect("CartoonyPunchHeavy,0,0.05,0", true, 1,false);
			attacker.DoDamageToOther (true);

			attacker.PlaySound("PUNCH3");
		}
	}
}
