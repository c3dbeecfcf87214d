/*
 * Compares two skills in the shared previews. ShowSkillPreviews fills both previews, and OnView
 * pauses the battle and sets the pair from two config skills. On close, the second preview is
 * hidden and the first shows curSkill, which is whichever skill was assigned last.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_NewSkillUp : UIBase
{
    public Button backButton;
    public SkillData preSkill, curSkill;
    // Start is called before the first frame update
    void Start()
    {
        backButton.onClick.AddListener(() => {
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
    }
    public void ShowSkillPreviews(SkillData skill1, SkillData skill2)
    {
        preSkill = skill1;
        curSkill = skill2;
        MonoSinglton<GameManager>.Instance.skillPreview_1.ShowSkill(preSkill);
        MonoSinglton<GameManager>.Instance.skillPreview_1.SetActive(true);
        MonoSinglton<GameManager>.Instance.skillPreview_2.ShowSkill(curSkill);
        MonoSinglton<GameManager>.Instance.skillPreview_2.SetActive(true);
    }
    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        // These lookups replace any pair that ShowSkillPreviews set before the panel was shown.
        preSkill = MonoSinglton<GameConfigMgr>.Instance.FindSkillData("SkillA11");
        curSkill = MonoSinglton<GameConfigMgr>.Instance.FindSkillData("SkillA13");
    }
    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GameManager>.Instance.skillPreview_2.SetActive(false);
        MonoSinglton<GameManager>.Instance.skillPreview_1.ShowSkill(curSkill);
        MonoSinglton<GameManager>.Instance.skillPreview_1.SetActive(true);
    }
}
