/// <summary>
/// Defines a skill state that runs a 28-frame timed sequence of callbacks on the attacking
/// CControler and then returns it to idle. GetSequence creates a new MySequence that carries the
/// caller's custom data. InitSequence schedules the callbacks, and onSequenceEnd takes the
/// controller from the state machine's custom data, sets the Idle motion and switches to IdleState.
/// The charge, clock and body-slam build-up matches SkillC22, but the target is then struck three
/// times instead of once.
/// </summary>
public class SkillC23 : CAttackState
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
			// Strikes repeat every five frames: OtherHitNormal at frames 17 and 22, then OtherHit1
			// at 27. Each strike is preceded one frame earlier by OtherEffect, which pairs the
			// rocket muzzle with the BOMB1 sound. This leaves one frame before the 28-frame total
			// runs out.
			totalTime = Utils.Frame2Second(28, 1f);

			AddEvent (Utils.Frame2Second (0, 1f), PlayAttack);
			AddEvent (Utils.Frame2Second (6, 1f), CharEffect);
			AddEvent (Utils.Frame2Second (13, 1f), EffectClock);
			AddEvent (Utils.Frame2Second (15, 1f), Effect);
			AddEvent (Utils.Frame2Second (16, 1f), OtherEffect);
			AddEvent (Utils.Frame2Second (17, 1f), OtherHitNormal);
			AddEvent (Utils.Frame2Second (21, 1f), OtherEffect);
			AddEvent (Utils.Frame2Second (22, 1f), OtherHitNormal);
			AddEvent (Utils.Frame2Second (26, 1f), OtherEffect);
			AddEvent (Utils.Frame2Second (27, 1f), OtherHit1);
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
		}

		void OtherEffect(object data){
			CControler attacker = (CControler) data;
			attacker.OtherEffect("RocketMuzzleBlue,0,0,0", false, 2);
			attacker.PlaySound("BOMB1");
		}

		void CharEffect(object data){
			CControler attacker = (CControler) data;
		}

		/// <summary>
		/// This closes the combo. Unlike OtherHitNormal, it sets no hit state and plays no sound,
		/// only the float call and damage.
		/// </summary>
		void OtherHit1(object data){
			CControler attacker = (CControler) data;
			attacker.OtherFloat("2,2", true);
			attacker.DoDamageToOther ();
		}

		void OtherHitNormal(object data){
			CControler attacker = (CControler) data;
			// This is used for the first two strikes. The CommonHit2State reaction gets 2f here,
			// while SkillC32 and SkillC33 pass 0.5f.
			attacker.OtherHit ("CommonHit2State", 2f);
			attacker.DoDamageToOther ();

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
