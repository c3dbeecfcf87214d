/*
 * A loss popup. Back closes it, reopens the challenge manager and then runs any callback given
 * through SetCB.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChallengeLose : UIBase
{
	
	public System.Action CloseCB;

	public override void OnView ()
	{
		base.OnView ();
	}

	public void SetCB (System.Action CB)
	{
		CloseCB = CB;
	}

	public void Back ()
	{
		MonoSinglton<UIMgr>.Instance.CloseUI (Identity);
		MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeManager> ("UI_ChallengeManager");
		// The null-conditional call lets Back work when SetCB was never called.
		CloseCB?.Invoke();
	}

	public override void OnDisview ()
	{
		base.OnDisview ();
	}
}
