/*
 * The challenge preview panel. It shows the head icons of up to two previewed enemies and, for the
 * selected one, its scaled health and up to five skill slots. Tapping a skill slot opens a detail
 * popup placed next to it, and Update hides that popup after two real-time seconds.
 * InitChallengeEnemyInfo must run before any enemy button is tapped, because it fills EnemyData1
 * and EnemyData2.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_ChallengeEnemyInfo : MonoBehaviour
{
    public EnemyData EnemyData1;
    public EnemyData EnemyData2;
    public Button Enemy1;
    public Button Enemy2;
    public RectTransform EnemyInfo1;
    public RectTransform[] Enemy1Skills;
    public RectTransform EnemyInfo2;
    public RectTransform[] Enemy2Skills;

    public Text HealthText;

    public float diffcultRate;

    public UI_SkillDetailDes ui_SkillDetailDes;
    float _showSkillDetailTime;
    /// <summary>
    /// Set together with _showSkillDetailTime when the popup opens. Update uses both to hide the
    /// popup after a set time.
    /// </summary>
    bool inShowSkillDetail;

    // Use this for initialization
    void Start()
    {
        Enemy1.onClick.AddListener(() => ShowEnemyInfo1());
        Enemy2.onClick.AddListener(() => ShowEnemyInfo2());

        HideSkillDetail();
    }

    public void InitChallengeEnemyInfo(SpawnData spawnData, float diffcultRate)
    {
        // Everything is hidden first, so a spawn list with one previewed enemy or none leaves the
        // unused parts hidden.
        ui_SkillDetailDes.Hide();

        this.diffcultRate = diffcultRate;

        Enemy1.gameObject.SetActive(false);
        Enemy2.gameObject.SetActive(false);
        EnemyInfo1.gameObject.SetActive(false);
        EnemyInfo2.gameObject.SetActive(false);
        HealthText.gameObject.SetActive(false);

        int cnt = 0;
        // Takes the first two spawn entries with ShowChallengePreview set, in list order. The loop
        // breaks after the second, so any later previewed entries are ignored.
        foreach (SpawnData.SpawnOnce spawnOnce in spawnData.spawnList)
        {
            if (spawnOnce.ShowChallengePreview)
            {
                if (cnt == 0)
                {
                    cnt++;
                    Enemy1.gameObject.SetActive(true);
                    EnemyData1 = MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(spawnOnce.EnemyIdentity);
                    Enemy1.image.sprite = EnemyData1.HeadIcon;
                }
                else if (cnt == 1)
                {
                    cnt++;
                    Enemy2.gameObject.SetActive(true);
                    EnemyData2 = MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(spawnOnce.EnemyIdentity);
                    Enemy2.image.sprite = EnemyData2.HeadIcon;
                    break;
                }
            }
        }

        // With at least one enemy, the panel snaps into view with enemy 1 selected; with none, it
        // slides away.
        if (cnt > 0)
        {
            ShowInfo();
            ShowEnemyInfo1();
        }
        else
        {
            HideInfo();
        }
    }

    void ShowEnemyInfo1()
    {
        if (EnemyData1 != null)
        {
            HideSkillDetail();

            // Health grows by 1.5 to the power diffcultRate. For example, at rate 2, 1000 health
            // shows as 2250, formatted with the "0.00" pattern.
            HealthText.text = "血量：" + Utils.GetNumberString(EnemyData1.Health * System.Math.Pow(1.5, diffcultRate), "0.00");
            HealthText.gameObject.SetActive(true);

            EnemyInfo1.gameObject.SetActive(true);
            EnemyInfo2.gameObject.SetActive(false);
            // The loop covers exactly five slots, so Enemy1Skills needs at least five entries;
            // slots past the enemy's skill count are hidden.
            for (int i = 0; i < 5; i++)
            {
                if (i < EnemyData1.enemySkillList.Count)
                {
                    var skillIndex = EnemyData1.enemySkillList[i];
                    var skillData = MonoSinglton<GameConfigMgr>.Instance.FindSkillData(skillIndex.SkillIdentity);
                    Enemy1Skills[i].Find("icon").GetComponent<Image>().sprite = skillIndex.SkillIcon;
                    Enemy1Skills[i].Find("icon/Text").GetComponent<Text>().text = skillData.skillTypeName;
                    Enemy1Skills[i].gameObject.SetActive(true);
                    Button btn = Enemy1Skills[i].Find("icon").GetComponent<Button>();
                    // Listeners are cleared first, so showing the same enemy again does not stack
                    // click handlers.
                    btn.onClick.RemoveAllListeners();
                    // The loop variable is copied into a local, so each closure keeps its own slot
                    // index and does not see the final value of i.
                    int curIndex = i;
                    btn.onClick.AddListener(() => ShowSkillDetail(curIndex, Enemy1Skills[curIndex], EnemyData1, skillIndex));
                    // Skills flagged as special in challenge mode turn on the slot's Effect child;
                    // the else branch turns it off again when a slot is reused.
                    if (skillIndex.SpecialInChallengeMode)
                    {
                        Enemy1Skills[i].Find("Effect").gameObject.SetActive(true);
                    }
                    else
                    {
                        Enemy1Skills[i].Find("Effect").gameObject.SetActive(false);
                    }
                }
                else
                {
                    Enemy1Skills[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Same as ShowEnemyInfo1, but for enemy 2 and its own skill slots.
    /// </summary>
    void ShowEnemyInfo2()
    {
        if (EnemyData2 != null)
        {
            HideSkillDetail();

            HealthText.text = "血量：" + Utils.GetNumberString(EnemyData2.Health * System.Math.Pow(1.5, diffcultRate), "0.00");
            HealthText.gameObject.SetActive(true);

            EnemyInfo2.gameObject.SetActive(true);
            EnemyInfo1.gameObject.SetActive(false);
            for (int i = 0; i < 5; i++)
            {
                if (i < EnemyData2.enemySkillList.Count)
                {
                    var skillIndex = EnemyData2.enemySkillList[i];
                    var skillData = MonoSinglton<GameConfigMgr>.Instance.FindSkillData(skillIndex.SkillIdentity);
                    Enemy2Skills[i].Find("icon").GetComponent<Image>().sprite = skillIndex.SkillIcon;
                    Enemy2Skills[i].Find("icon/Text").GetComponent<Text>().text = skillData.skillTypeName;
                    Enemy2Skills[i].gameObject.SetActive(true);
                    Button btn = Enemy2Skills[i].Find("icon").GetComponent<Button>();
                    btn.onClick.RemoveAllListeners();
                    int curIndex = i;
                    btn.onClick.AddListener(() => ShowSkillDetail(curIndex, Enemy2Skills[curIndex], EnemyData2, skillIndex));
                    if (skillIndex.SpecialInChallengeMode)
                    {
                        Enemy2Skills[i].Find("Effect").gameObject.SetActive(true);
                    }
                    else
                    {
                        Enemy2Skills[i].Find("Effect").gameObject.SetActive(false);
                    }
                }
                else
                {
                    Enemy2Skills[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// The damage passed to the popup is the enemy's attack times 1.5 to the power diffcultRate
    /// times the skill's SkillRate, and health uses the same scaling. The second argument is always
    /// 0 here.
    /// </summary>
    void ShowSkillDetail(int index, RectTransform rect, EnemyData enemy, EnemyData.EnemySkill es)
    {
        var skillData = MonoSinglton<GameConfigMgr>.Instance.FindSkillData(es.SkillIdentity);
        // UI显示
        ui_SkillDetailDes.SetInfo(skillData.skillName, 0, enemy.Attack * System.Math.Pow(1.5, diffcultRate) * es.SkillRate, enemy.Health * System.Math.Pow(1.5, diffcultRate), BuffHelper.GetBuffDesString(es.buffData));

        // The first slot uses background 1 and sits 80 units right, the fifth uses background 2
        // mirrored and sits 80 units left, and middle slots stay centred. All three are 125 units
        // below the slot, with the background flipped vertically.
        if (index == 0)
        {
            ui_SkillDetailDes.SetBg(1);
            // 倒置
            ui_SkillDetailDes.Desbg.rectTransform.localScale = new Vector3(1f, -1f, 1f);
            // The popup is moved in world space onto the slot first, and the offset is then added
            // in anchored space.
            ui_SkillDetailDes.rect.position = rect.position;
            ui_SkillDetailDes.rect.anchoredPosition += new Vector2(80f, -125);
        }
        else if (index == 4)
        {
            ui_SkillDetailDes.SetBg(2);

            ui_SkillDetailDes.Desbg.rectTransform.localScale = new Vector3(-1f, -1f, 1f);
            ui_SkillDetailDes.rect.position = rect.position;
            ui_SkillDetailDes.rect.anchoredPosition += new Vector2(-80f, -125);
        }
        else
        {
            ui_SkillDetailDes.SetBg(0);

            ui_SkillDetailDes.Desbg.rectTransform.localScale = new Vector3(1f, -1f, 1f);
            ui_SkillDetailDes.rect.position = rect.position;
            ui_SkillDetailDes.rect.anchoredPosition += new Vector2(0, -125);
        }

        inShowSkillDetail = true;
        // Real time ignores Time.timeScale, so the popup still hides while the game is paused.
        _showSkillDetailTime = Time.realtimeSinceStartup;
        ui_SkillDetailDes.Show();
    }
    void HideSkillDetail()
    {
        inShowSkillDetail = false;
        ui_SkillDetailDes.Hide();
    }

    void Update()
    {
        if (inShowSkillDetail && (Time.realtimeSinceStartup - _showSkillDetailTime) >= 2)
        {
            HideSkillDetail();
        }
    }

    public void HideInfo()
    {
        // Slides the panel off upward over 0.5 s. ShowInfo, by contrast, snaps it straight back
        // without a tween.
        GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 1000), 0.5f);
    }

    public void ShowInfo()
    {
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -47.5f);
    }
}
