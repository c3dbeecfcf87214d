/*
 * A popup with two buttons that both close it through UIMgr. The gain path passes through WatchAD,
 * onWatchAD and Gain before closing, and does nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Bonus : UIBase
{
	public Button gainButton;
	public Button passButton;

	void Start ()
	{
		gainButton.onClick.AddListener (WatchAD);
		passButton.onClick.AddListener (Pass);
	}

	public override void OnView ()
	{
		base.OnView ();
	}

	public override void OnDisview ()
	{
		base.OnDisview ();
	}

	void WatchAD ()
	{
		onWatchAD ();
	}

	void onWatchAD ()
	{
		Gain ();
	}

	void Gain ()
	{
		MonoSinglton<UIMgr>.Instance.CloseUI (Identity);
	}

	void Pass ()
	{
		MonoSinglton<UIMgr>.Instance.CloseUI (Identity);
	}
}
