/*
 * Runs the blocking mini-game panel. OnView switches into blocking mode, picks the day's enemy
 * from BlockingModeSpawnList and shows up to four of its skills; the battle button starts the
 * fight once per opening. The block button puts the player into BlockState behind a 0.4 s
 * real-time cooldown checked each Update, and showResult opens the win or loss panel. OnDisview
 * restores scene-level mode and restarts the normal battle.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BlockingMode : UIBase
{
    /// <summary>
    /// 返回
    /// </summary>
    public Button backButton;

    /// <summary>
    /// 格挡
    /// </summary>
    public Button blockButton;

    public Button battleButton;

    public EnemyData curEnemyData;

    public Image enemyHeadIcon;

    public RectTransform[] enemySkills;

    /// <summary>
    /// Set in OnView to twice the enemy's skill count plus one, e.g. 3 skills give 7.
    /// </summary>
    public int succeedRoundCount;

    private float _lastBlockTime;

    public bool canClickBlock
    {
        get; set;
    }
	private void Start()
    {
        backButton.onClick.AddListener(OnBack);

        battleButton.onClick.AddListener(BeginBlockingBattle);

        blockButton.onClick.AddListener(onBlock);

    }

    /// <summary>
    /// 打开ui
    /// </summary>
    public override void OnView()
    {
        base.OnView();

        OnEnterBlockingMode();

        canClickBlock = true;

        battleButton.gameObject.SetActive(true);


        

        var schoolData = GameConfigMgr.Instance.gameConfig.BlockingModeSpawnList;



        // Index is the day difference modulo the list length, e.g. days 40 and 37 with 5 entries
        // give 3; an empty list makes % throw DivideByZeroException.
        int day = Mathf.Abs(GameManager.Instance.GetPlayerData().dayOfYear - GameManager.Instance.GetFixSaveDataPart1().blockOpenDayOfYear);
        int listCount = GameConfigMgr.Instance.gameConfig.BlockingModeSpawnList.Count;

        int index = day % listCount;

        Debug.Log("当前格挡关卡敌人索引 = " + index);

        SpawnData spawnData = GameConfigMgr.Instance.FindSpawnData(schoolData[index]);

        
        // Only the first spawn entry's enemy is shown.
        curEnemyData = GameConfigMgr.Instance.FindEnemyDataByUid(spawnData.spawnList[0].EnemyIdentity);
        enemyHeadIcon.sprite = curEnemyData.HeadIcon;
       
        // Four fixed slots: skills beyond four are not shown, and enemySkills needs at least four
        // entries.
        for (int i = 0; i < 4; i++)
        {
            if (i < curEnemyData.enemySkillList.Count)
            {
                SkillData skillData = GameConfigMgr.Instance.FindSkillData(curEnemyData.enemySkillList[i].SkillIdentity);
                enemySkills[i].Find("icon").GetComponent<Image>().sprite = curEnemyData.enemySkillList[i].SkillIcon;
                enemySkills[i].Find("icon/Text").GetComponent<Text>().text = skillData.skillTypeName;
                enemySkills[i].gameObject.SetActive(true);
            }
            else
            {
                enemySkills[i].gameObject.SetActive(false);
            }
        }

        succeedRoundCount = curEnemyData.enemySkillList.Count * 2 + 1;
    }

    /// <summary>
    /// 关闭ui
    /// </summary>
    public override void OnDisview()
    {
        base.OnDisview();
        OnExitBlockingMode();
    }

    private void OnEnterBlockingMode()
    {
        BattleManager.Instance.playerCtl.SwitchState<NullState>();

        BattleManager.Instance.playerCtl.CrossFade("Idle", 0, 1);
        BattleManager.Instance.EndBattleAndClearAllEnemy();


        GameManager.Instance.SetGameMode(GameManager.GameMode.BlockingMode);
        UI_Main mainUI = UIMgr.Instance.FindUI<UI_Main>("UI_Main");
        mainUI.HideUI(true);
        mainUI.HideBar();
    }

    /// <summary>
    /// Undoes OnEnterBlockingMode, also turning off kinematic on the player's rigidbody, then
    /// starts a scene-level battle.
    /// </summary>
    private void OnExitBlockingMode()
    {
        GameManager.Instance.SetGameMode(GameManager.GameMode.SceneLevelMode);
        UI_Main mainUI = UIMgr.Instance.FindUI<UI_Main>("UI_Main");
        mainUI.HideUI(false);

        BattleManager.Instance.playerCtl.SwitchState<NullState>();
        BattleManager.Instance.playerCtl.CrossFade("Idle", 0, 1);
        BattleManager.Instance.playerCtl.rigi.isKinematic = false;
        BattleManager.Instance.EndBattleAndClearAllEnemy();
        GameManager.Instance.BeginSceneLevelBattle();


    }

    private void BeginBlockingBattle()
    {
        GameManager.Instance.BeginBlockingBattle();
        // Hidden so the fight starts once per opening; OnView shows it again.
        battleButton.gameObject.SetActive(false);
    }

    private void OnBack()
    {
        UIMgr.Instance.CloseUI(Identity);
        UIMgr.Instance.OpenUI<UI_DailyMission>("UI_DailyMission");
    }

    private void Update()
    {
        CheckBlockCD();

    }

    /// <summary>
    /// Blocks only in blocking mode, off cooldown, while a judge battle exists without a
    /// BattleTarget. From idle or joint movement it enters BlockState; from BlockState it chains
    /// only after a successful block.
    /// </summary>
    public void onBlock()
    {
        if (GameManager.Instance.gameMode != GameManager.GameMode.BlockingMode)
        {
            return;
        }
        if (!canClickBlock)
        {
            return;
        }

        // Stamped even when no block follows; the cooldown only applies once canClickBlock is
        // cleared.
        _lastBlockTime = Time.realtimeSinceStartup;
        var player_CTl = BattleManager.Instance.playerCtl;

        if (BattleManager.Instance.curJudgeBattle != null)
        {


            if (!BattleManager.Instance.curJudgeBattle.BattleTarget)
            {

                if (player_CTl.CurState == "IdleState" || player_CTl.CurState == "ToghterMoveState")
                {
                    player_CTl.SwitchState<BlockState>();
                    canClickBlock = false;
                    BlockHelper.UpdateBlockCount();
                }
                else if (player_CTl.CurState == "BlockState")
                {
                    if (player_CTl.blockingSucceedFlag)
                    {
                        Debug.Log("连续格挡");
                        player_CTl.SwitchState<BlockState>();
                        canClickBlock = false;
                        BlockHelper.UpdateBlockCount();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Real time is used, so the 0.4 s cooldown ignores time scale.
    /// </summary>
    private void CheckBlockCD()
    {
        if (!canClickBlock)
        {
            if (Time.realtimeSinceStartup - _lastBlockTime >= 0.4f)
            {
                canClickBlock = true;
            }
        }
    }

    public void showResult(bool win)
    {
        if (win)
        {
            UIMgr.Instance.OpenUI<UI_BlockingWin>("UI_BlockingWin");
        }
        else
        {
            // A loss opens its panel after one second; a win opens at once.
            TimerManager.Instance.ApplyTimer(1, () =>
            {
                UIMgr.Instance.OpenUI<UI_BlockingLose>("UI_BlockingLose");
            }, true);


        }
    }



}
