/*
 * Shows one challenge map entry and handles its click. SetupMap stores the ChallengeData,
 * refreshes the visuals through CheckMap, and replaces the button listener. A click is rejected
 * with a popup if the player's passed level is below the unlock level, or if the previous map's
 * challengeResult is below 6. Otherwise the click asks UI_ChallengeManager to choose this map. A
 * challengeResult of 6 or more counts as completed, both here and for the Complete marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChalllengeMapItem : MonoBehaviour
{
    public Text MapName;
    public Image Icon;
    public GameObject LockObject;

    public Button MapButton;
    public GameObject Select;

    ChallengeData _challenge;
    public void SetupMap(ChallengeData challengeData)
    {
        _challenge = challengeData;
        CheckMap();
        MapName.text = (challengeData.mapName);
        Icon.sprite = challengeData.mapIcon;
        MapButton.onClick.RemoveAllListeners();
        MapButton.onClick.AddListener(() =>
        {
            var passLevel = MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel;
            var unlock = passLevel < _challenge.unlockLevel;
            // Map 0 needs no predecessor. For map 2, for example, challengeResult[1] must be at
            // least 6.
            var mapIndex = (_challenge.mapIndex == 0 ||
                            MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult[_challenge.mapIndex - 1] >=
                            6);
            if (unlock)
            {
                Utils.ShowSignPopups2(string.Format("通关第{0}关解锁", _challenge.unlockLevel));
                return;
            }

            if (!mapIndex)
            {
                Utils.ShowSignPopups2("请先通关前边关卡");
                return;
            }

            MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeManager>("UI_ChallengeManager").ChooseMap(challengeData
                .mapIndex);
        });
    }

    public void CheckMap()
    {
        // Reads _challenge, so this only works after SetupMap has assigned it.
        transform.Find("Complete").gameObject.SetActive(
            (MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult[_challenge.mapIndex] >= 6));
        var playerData = MonoSinglton<GameManager>.Instance.GetPlayerData();

        bool lockEnable = playerData.maxPassedSceneLevel < _challenge.unlockLevel;
        LockObject.SetActive(lockEnable); //锁定状态
        MapName.transform.parent.gameObject.SetActive(!lockEnable);
        // Locked entries draw their icon at 70% alpha.
        Icon.color = new Color(1, 1, 1, lockEnable ? 0.7f : 1);
    }

    public void setSelect(bool isSel)
    {
        Select.SetActive(isSel);
    }
}
