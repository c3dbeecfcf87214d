/*
 * Takes the school name the player types on first entry and saves it to the school save data,
 * clearing the first-entry flag. It then updates the open UI_SchoolMain header, sends the name as
 * a set-once ThinkingAnalytics user property, and destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_SchoolNamePanel : MonoBehaviour
{
    public Button confirm_btn;

    //姓名
    public InputField schoolName_if;

    private void Awake()
    {
        confirm_btn.onClick.AddListener(() => OnConfirmButtonDown());
    }

    private void OnConfirmButtonDown()
    {
        if (schoolName_if.text.Length == 0)
        {
            Utils.ShowSignPopups("门派名不能为空");
            return;
        }
        // Accepted names are 1 to 4 characters long, and a length of 5 or more shows the too-long
        // popup.
        if (schoolName_if.text.Length >= 5)
        {
            Utils.ShowSignPopups("门派名长度超出五位");
            return;
        }
        SchoolSavaData schoolData = GameManager.Instance.GetAdditionData().schoolData;
        schoolData.schoolName = schoolName_if.text;
        schoolData.isFirstEnterSchool = false;
        //返回学院界面,在不改变面板的开关的情况下
        GameObject.FindObjectOfType<UI_SchoolMain>().RefreshSchoolPanel();
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("school_name", schoolName_if.text);
        ThinkingAnalytics.ThinkingAnalyticsAPI.UserSetOnce(properties);
        Destroy(gameObject);
    }

}
