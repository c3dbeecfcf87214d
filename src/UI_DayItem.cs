/*
 * Fills one day cell of the sign-in view. SetDayItem activates only the set for the reward's type
 * (coin, skill material or equipment) and fills that set's icon, name and "x<count>" text. For any
 * other type, no set is changed. SetGet and SetUnget show or hide the claimed marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DayItem : MonoBehaviour
{
    public RectTransform CoinSet;
    public RectTransform SkillSet;
    public RectTransform EquipmentSet;
    public Image getImage;
    private UI_SignIn ui_SignIn;
    
    public void SetDayItem(UI_SignIn host,SignInData signInData)
    {
        // The host is stored before branching because the equipment branch reads its background
        // sprites.
        ui_SignIn = host;
        if (signInData.signInType == SignInData.SignInType.Coin)
        {
            CoinSet.Find("moneyText").GetComponent<Text>().text = "x"+signInData.rewardCount.ToString();
            CoinSet.gameObject.SetActive(true);
            SkillSet.gameObject.SetActive(false);
            EquipmentSet.gameObject.SetActive(false);
        }
        else if (signInData.signInType == SignInData.SignInType.SkillMat)
        {
            CoinSet.gameObject.SetActive(false);
            SkillSet.gameObject.SetActive(true);
            EquipmentSet.gameObject.SetActive(false);
            SkillGroup skillGroup = MonoSinglton<GameManager>.Instance.GetSkillGroup(signInData.groupType);
            // groupIndex counts from 1, so 1 reads entry 0 of the skill group.
            Sprite icon = skillGroup.GetIcon(signInData.groupIndex - 1);
            string name = skillGroup.GetSingleSkillData(signInData.groupIndex - 1).skillData.skillTypeName;
            SkillSet.GetComponent<Image>().sprite = icon;
            SkillSet.Find("SkillTypeName").GetComponent<Text>().text = name;
            SkillSet.Find("moneyText").GetComponent<Text>().text ="x" + signInData.rewardCount.ToString();
        }
        else if (signInData.signInType == SignInData.SignInType.Equipment)
        {
            
            // The equipment's quality setup supplies the icon, and its quality level is cast to an
            // index into the host's EquipBgSprites.
            EquipmentData.QualitySetup qualitySetup = 
                MonoSinglton<GameConfigMgr>.Instance.FindEquipmentData(signInData.equipmentIdentity).FindQualityByLevel(signInData.qualityLevel);
            CoinSet.gameObject.SetActive(false);
            SkillSet.gameObject.SetActive(false);
            EquipmentSet.gameObject.SetActive(true);
            EquipmentSet.GetComponent<Image>().sprite = ui_SignIn.EquipBgSprites[(int)qualitySetup.qualityLevel];
            EquipmentSet.Find("ItemIcon").GetComponent<Image>().sprite = qualitySetup.icon;
            EquipmentSet.Find("moneyText").GetComponent<Text>().text ="x"+signInData.rewardCount.ToString() ;
        }
    }

    public void SetUnget()
    {
        getImage.gameObject.SetActive(false);
    }

    public void SetGet()
    {
        getImage.gameObject.SetActive(true);
    }
}
