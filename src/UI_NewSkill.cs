/*
 * Announces a newly gained skill. SetNewSkill parses the skill key, fills the attack, health, name
 * and type texts, and shows the skill in the shared preview. Closing hides that preview and
 * resumes the battle that OnView paused.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_NewSkill : UIBase
{
    public Button uiGetButton;
    public Text uiAttack;
    public Text uiHealth;
    public Image uiLight;
    public Image uiSkillIcon;
    public Text uiSkillName;
    public Text uiSkillLv;
    public Text uiSkillShortName;
    public RectTransform skillEffect;
    private SkillData newSkillData;
    // Start is called before the first frame update
    void Start()
    {
        uiGetButton.onClick.AddListener(() => {
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
    }
    public override void OnView()
    {
        base.OnView();
        transform.SetAsLastSibling();
        MonoSinglton<GameManager>.Instance.PauseBattle();
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GameManager>.Instance.skillPreview_1.SetActive(false);
        MonoSinglton<GameManager>.Instance.ResumeBattle();
    }

    public void SetNewSkill(string skill)
    {
        // The key has the form "GroupName#slot"; for example, "X#2" gives group X and slot 2. An
        // unknown group name or a non-numeric slot makes Enum.Parse or int.Parse throw.
        var temp = skill.Split('#');
        var type = (SkillGroupData.GroupType)System.Enum.Parse(typeof(SkillGroupData.GroupType), temp[0]);
        var slot = int.Parse(temp[1]);
        var skillGroup=MonoSinglton<GameManager>.Instance.GetSkillGroup(type);
        var skillData=skillGroup.GetSingleSkillData(slot);
        uiSkillIcon.sprite=skillGroup.GetIcon(slot);
        uiAttack.text ="攻击："+ skillData.BaseAttack;
        uiHealth.text= "血量：" + skillData.BaseHealth;
        uiSkillName.text = skillData.skillData.skillName;
        uiSkillShortName.text= skillData.skillData.skillTypeName;
        MonoSinglton<GameManager>.Instance.skillPreview_1.ShowSkill(skillData.skillData);
        MonoSinglton<GameManager>.Instance.skillPreview_1.SetActive(true);

    }
}
