/*
 * Victory popup for the blocking level. Showing it pauses the battle. Its get button pays 100
 * coins and closes both this popup and the blocking-mode UI. It then marks the level as passed in
 * save part 1, writes that part to disk and opens the daily mission UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BlockingWin : UIBase
{
	public Button getButton;

	void Start ()
	{
		getButton.onClick.AddListener (onGet);
	}

	void onGet ()
	{
		MonoSinglton<GameManager>.Instance.GainCoin (100, "BlockWin");
		MonoSinglton<UIMgr>.Instance.CloseUI (Identity);
		MonoSinglton<UIMgr>.Instance.CloseUI ("UI_BlockingMode");
		// The flag is set on the object GetFixSaveDataPart1 returns, and the next line saves that
		// same object, so the order matters.
		MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1 ().passBlockingLevel = true;
		Singlton<SaveDataMgr>.Instance.SavePlayerData<GameManager.FixSaveDataPart1> (MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1 ());
		MonoSinglton<UIMgr>.Instance.OpenUI<UI_DailyMission> ("UI_DailyMission");
	}

	#region implemented abstract members of UIBase

	public override void OnView ()
	{
		base.OnView ();
		MonoSinglton<GameManager>.Instance.PauseBattle ();
	}

	public override void OnDisview ()
	{
		base.OnDisview ();
	}

	#endregion
}
