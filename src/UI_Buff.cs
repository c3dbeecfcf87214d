/*
 * Sets one buff icon's sprite from the config entry for a buff type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Buff : MonoBehaviour
{
	public Image Icon;
	public Text CountText;

	public void SetupBuff (CBuffType buffType)
	{
		Icon.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetBuffIcon (buffType).buffIcon;
	}
}
