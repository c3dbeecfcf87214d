/*
 * Shows the purchase level upgrade: current level, material owned against the amount needed for
 * the next level, and a button to buy it. OnView reads buyLevel and buyMat from the player data
 * and the required material from FindBuyData. BuyLevelUp asks GameManager to perform the upgrade
 * and, on success, reopens this screen through UIMgr, plays the level-up effect, and blocks the
 * button for half a second. Back closes this screen and opens UI_Skills.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Quality : UIBase
{
	public Button backButton;
	public Button buttonBuyLevelUp;
	public Text LvText;
	public Text MatText;
	public Text MatText2;
	public Text BuyLevelText;
	public Image MatFill;
	bool inLevelUpCD;

	public RectTransform lvUpEffect;
	private int needBuyMat;

	void Start()
	{
		backButton.onClick.AddListener(Back);
		buttonBuyLevelUp.onClick.AddListener(BuyLevelUp);
	}

	void BuyLevelUp()
	{
		// The cooldown flag blocks repeat purchases during the 0.5-second lockout, even if a click
		// gets through.
		if(inLevelUpCD)
		{
			return;
		}

		if (MonoSinglton<GameManager>.Instance.BuyLevelUp())
		{
			MonoSinglton<UIMgr>.Instance.OpenUI<UI_Quality>("UI_Quality");
			// The effect is turned on after the OpenUI call, since OnView, if run by that call,
			// hides it.
			lvUpEffect.gameObject.SetActive(true);
			inLevelUpCD = true;
			buttonBuyLevelUp.interactable = false;
			MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () => {
				buttonBuyLevelUp.interactable = true;
				inLevelUpCD = false;
			}, true);
			Singlton<AudioManager>.Instance.ClcickButton();
		}
	}

	void Back()
	{
		MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
		MonoSinglton<UIMgr>.Instance.OpenUI<UI_Skills>("UI_Skills");
	}

    public override void OnView()
    {
		base.OnView();
		lvUpEffect.gameObject.SetActive(false);
		var lv = MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel;
		LvText.text = MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel.ToString();
		var buydata = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(lv);
		var curMat = MonoSinglton<GameManager>.Instance.GetPlayerData().buyMat;
		needBuyMat = buydata.NeedMat;
		MatText.text = string.Format("{0}/{1}", curMat, needBuyMat);
		MatText2.text = curMat >= needBuyMat ? string.Format("{0}/{1}", curMat, needBuyMat) : "材料不足";
		buttonBuyLevelUp.interactable = curMat>= needBuyMat;
		// If material is 30 of 40, the bar shows 0.75.
		MatFill.fillAmount = (float)curMat / (float)buydata.NeedMat;

		// At or above MaxBuyLevel, the max-level labels replace the counts and the button is
		// disabled, whatever the material.
		if ( lv >=  MonoSinglton<GameConfigMgr>.Instance.MaxBuyLevel)
        {
			MatText.text = "最高等级";
			MatText2.text =  "最高等级";
			buttonBuyLevelUp.interactable = false;
		}
		inLevelUpCD = false;
	}

	public override void OnDisview()
	{
		base.OnDisview();
	}

}
