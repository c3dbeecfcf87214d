/*
 * Runs the round-based fight between the player controller and its current target enemy, as a
 * scene singleton driven from Update. BeginBattle clears the previous fight, picks the player's
 * equip groups by game mode and calls RealBeginBattle. RealBeginBattle either spawns a boss at
 * once or arms CheckSpawnSnotlings to add small enemies to playerEnemyCtls on a timer. While
 * isUnderGroupBattle holds, CheckTargetEnemy picks a target through SwitchEnemy, whose delayed
 * callback runs BeginBattleRound and then JudgeBattle; JudgeBattle picks the attacker, prepares
 * buffs and starts the move through CtlAttack, and CheckBattleRound calls it again once both
 * fighters are back in IdleState. Hits come back through DamageOther and FixedDamageOther, and
 * deaths through OnCharacterDead, which spawns the next enemy, shows a result or changes level by
 * game mode, while CheckBattleDown restarts a fight whose state stays stalled too long.
 */
using DG;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The single scene instance is reached through the MonoSinglton base, the same way this class
/// reaches GameManager, UIMgr and the other managers it calls.
/// </summary>
public class BattleManager : MonoSinglton<BattleManager>
{
    /// <summary>
    /// Assigned in the scene; Start loads its model, and the methods below use it without a null
    /// check, so it must be set before the first frame.
    /// </summary>
    [Header("玩家控制器")]
    public CControler playerCtl;
    /// <summary>
    /// Enemies are moved here from playerEnemyCtls by OnCharacterDead and their objects are
    /// destroyed only by ResetBattle, so corpses stay in the scene until the next reset.
    /// </summary>
    [Header("当前死亡敌人列表")]
    public List<CControler> deadEnemyCtls = new List<CControler>();
    /// <summary>
    /// Written by SwitchEnemy and cleared by ResetBattle or by the catch in CheckTargetEnemy.
    /// GetOther, GetOtherPosition and GetCurEnemy return it for the player's side, and null means
    /// no duel can start.
    /// </summary>
    [Header("当前玩家的敌人")]
    public CControler currentTargetEnemy;
    /// <summary>
    /// Live enemies: the spawn methods add to it and OnCharacterDead removes from it. Its Count is
    /// what CheckSpawnSnotlings compares with EnemyMaxCountInScreen and what CheckBattleDown
    /// watches for idle stalls.
    /// </summary>
    [Header("玩家的敌人列表")]
    public List<CControler> playerEnemyCtls = new List<CControler>();
    [Header("敌人模版")]
    public GameObject enemyTemp;
    /// <summary>
    /// Seconds between target checks in CheckTargetEnemy. The timer subtracts this value instead of
    /// zeroing, so with 0.2 and a 0.25 second frame the extra 0.05 carries into the next check.
    /// </summary>
    [Header("切换敌人检测频率")]
    public float CheckTargetHeap = 0.2f;
    /// <summary>
    /// Delay in seconds between choosing a target and starting its round; ContinueCurSceneLevel
    /// also waits 1 second plus this value before restarting the duel.
    /// </summary>
    [Header("战斗回合延迟")]
    public float BattleRoundDelay = 0.2f;
    /// <summary>
    /// Compared with the int playerEnemyCtls.Count: with 2, a third small enemy is only spawned
    /// after one of the first two has been removed on death.
    /// </summary>
    [Header("同屏最大敌人数")]
    public float EnemyMaxCountInScreen = 2;
    /// <summary>
    /// Used both as the length of the boss name effect and as the delay before the boss duel is
    /// armed in BeginBattleRound.
    /// </summary>
    [Header("Boss拍字特效时间")]
    public float BossCharEffectTime = 1.0f;
    /// <summary>
    /// Only ShowMode non-boss spawns read and flip it; starting at Left means the first such enemy
    /// faces Right, the next Left, and so on.
    /// </summary>
    private CControler.Toward lastToward = CControler.Toward.Left;//用于展示模式的方向列表

    /// <summary>
    /// Set in JudgeBattle as group type followed by group index, e.g. type 0 and index 0 give "00",
    /// the value OnCharacterDead checks before re-applying qianghua buffs.
    /// </summary>
    public string curPlayerGroupID = "";//记录当前攻击的武功组ID:0：横字，1：塔字，2：自定义
    /// <summary>
    /// Reset to 1 at the start of each JudgeBattle and raised on a critical roll; DamageOther
    /// passes it to CalculateRealDamage, so a hit uses the rate of the most recent judgement.
    /// </summary>
    public float criticalRate { get; private set; } = 1.0f;

    /// <summary>
    /// True from BeginBattle until ResetBattle, a loss in OnBattleEnd or the immediate boss switch;
    /// Update runs spawning, target checks and round checks only while it holds.
    /// </summary>
    private bool _isUnderGroupBattle;
    public bool isUnderGroupBattle
    {
        get { return _isUnderGroupBattle;  }
        private set
        {
            _isUnderGroupBattle = value;
        }
    }

    /// <summary>
    /// True only from BeginBattleRound arming a duel until OnBattleEnd; DamageOther and
    /// FixedDamageOther do nothing while it is false, and CheckTargetEnemy only looks for a new
    /// target while it is false.
    /// </summary>
    private bool _isUnderSingleBattle;
    public bool isUnderSingleBattle
    {
        get
        {
            return _isUnderSingleBattle;
        }
        private set
        {
            _isUnderSingleBattle = value;
        }
    }  

    /// <summary>
    /// Set by SetImmChallengeBoss and consumed at the next enemy death in OnCharacterDead; a loss
    /// clears it so it cannot carry into a later fight.
    /// </summary>
    private bool _ImmChallengeBoss;//因为当前发现标杆战Boss死亡
    /// <summary>
    /// With no group battle running the level changes straight away; during one, only the flag is
    /// set and OnCharacterDead acts on it when the current enemy dies.
    /// </summary>
    public void SetImmChallengeBoss()
    {
        if (!isUnderGroupBattle)
        {
            ChangeNextLevel();
            return;
        }

        _ImmChallengeBoss = true;
    }//立马挑战Boss


    /// <summary>
    /// Loads the hero model picked by the saved skin index, marks the controller as the player, and
    /// stamps the real time that Update uses for its first delta.
    /// </summary>
    void Start()
    {
        playerCtl.LoadModel(MonoSinglton<GameConfigMgr>.Instance.gameConfig.HeroSkinData.HeroInfos[MonoSinglton<GameManager>.Instance.GetAdditionData().curHeroSkinIndex].HeroObject);
        playerCtl.SetCType(CControler.CType.Player);
        lastUpdate = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Destroys the current model object first, then loads the model for the saved skin index with
    /// the same lookup as Start.
    /// </summary>
    public void ReloadHeroModel()
    {
        if(playerCtl.CharModel!=null)
        {
            GameObject.Destroy(playerCtl.CharModel.gameObject);
        }
        playerCtl.LoadModel(MonoSinglton<GameConfigMgr>.Instance.gameConfig.HeroSkinData.HeroInfos[MonoSinglton<GameManager>.Instance.GetAdditionData().curHeroSkinIndex].HeroObject);
    }

    /// <summary>
    /// The flag describes the caller: true means the caller is the player, so the target enemy's
    /// position is returned, which needs currentTargetEnemy to be set.
    /// </summary>
    public Vector3 GetOtherPosition(bool isPlayer)
    {
        if (isPlayer)
        {
            return currentTargetEnemy.transform.position;
        }
        else
        {
            return playerCtl.transform.position;
        }
    }

    public CControler GetOther(bool isPlayer)
    {
        if (isPlayer)
        {
            return currentTargetEnemy;
        }
        else
        {
            return playerCtl;
        }
    }

    /// <summary>
    /// Turns a raw hit into final damage and applies it to the caller's opponent, then handles
    /// display, lifesteal and the delayed tiebi or pofang text. Does nothing outside a duel.
    /// </summary>
    public void DamageOther(CControler controler, double damage, bool isBlocking = false)
    {
        if (isUnderSingleBattle)
        {
            CControler other = GetOther(controler.isPlayer);
            if (other != null)
            {
                // The attacker's buffs are weighed against the defender's buffs, with the
                // criticalRate set by the last JudgeBattle.
                damage = controler.cBuffer.CalculateRealDamage(damage, other.cBuffer, criticalRate);
                // isBlocking only has an effect in BlockingMode; in other modes a blocked flag
                // still lets full damage through.
                if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.BlockingMode && isBlocking==true)
                {
                    damage = 0;
                }
                other.OnDagame(damage);
                // Any final damage of zero or less shows the block text instead of a number,
                // whether or not it came from a block; the number path uses the crit flag from the
                // last judgement.
                if (damage>0)
                {
                    
                    MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ShowDamage(damage,other, isAtkCritical, isBlocking);
                }
                else
                {
                    MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ShowFloatText("格挡成功", other, UnityEngine.Color.yellow, UnityEngine.Color.black, MonoSinglton<GameConfigMgr>.Instance.gameConfig.FloatEffectFontSize);
                }

                // A controller without an equipment component heals at 1x; lifesteal is computed
                // from the final damage, so blocked hits feed the same calculation.
                float healAddtion = controler.cEquipment == null ? 1 : controler.cEquipment.GetHealAddtion();
                double heal = controler.cBuffer.CalculateBlood(damage) * healAddtion;
                if (heal > 0)
                {
                    BuffHelper.ShowBuffText(BuffHelper.GetBuffName(CBuffType.xixue) + "+" + Utils.GetNumberString(heal, "0.00"), CBuffType.xixue, controler);
                    BuffHelper.ShowHealEffect(controler);
                    Recover(controler, heal);
                }
            }

            //能打到我，那肯定攻击方就有铁笔以上的武功
            if (other.cBuffer.tiebiRate > 0)
            {
                MonoSinglton<TimerManager>.Instance.ApplyTimer(0.15f, () =>
                {
                    BuffHelper.ShowBuffText(CBuffType.tiebi, Utils.GetBuffTypeFilter(CBuffType.tiebi), other);
                }, false);//这个没发生是因为攻击方的技能先于武功组添加前调用了，所以需要延迟一下
            }
            else if (controler.cBuffer.pofangRate > 0)//能打到你，那肯定有破防武功组
            {
                // Reached only when the defender has no tiebi rate, so at most one of the two
                // texts appears per hit, and both are shown on the defender.
                MonoSinglton<TimerManager>.Instance.ApplyTimer(0.15f, () =>
                {
                    BuffHelper.ShowBuffText(CBuffType.pofang, Utils.GetBuffTypeFilter(CBuffType.pofang), other);
                }, false);
            }
        }
    }

    /// <summary>
    /// Only positive amounts reach Status.Revover; zero or negative heal values are ignored.
    /// </summary>
    public void Recover(CControler controler, double heal)
    {
        UI_Main _ui_main =
            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");

        if (heal > 0)
        {
            controler.Status.Revover(heal);
        }
    }

    /// <summary>
    /// Applies damage without buffs or crits, shown as du text on the opponent. BlockingMode skips
    /// it entirely. With canDeath false the hit is capped to leave 1 health: 30 damage at 20 health
    /// deals 19.
    /// </summary>
    public void FixedDamageOther(CControler controler,double damage,bool canDeath=true)
    {
        if(isUnderSingleBattle)
        {
            if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.BlockingMode)//无限扩增模式暂时不需要月若碧花鸟毒
            {
                return;
            }

            CControler other = GetOther(controler.isPlayer);
            if(other != null)
            {
                if (canDeath)
                {
                    other.OnDagame(damage);
                }
                else
                {
                    // Equal health and damage counts as lethal here, so it falls to the capped
                    // branch.
                    double curHealth = other.Status.GetCurrentHealth();
                    if (curHealth > damage)
                    {
                        other.OnDagame(damage);
                    }
                    else
                    {
                        other.OnDagame(curHealth - 1);
                    }
                }
                // The shown amount is the requested damage even when the capped branch dealt less.
                BuffHelper.ShowBuffText(BuffHelper.GetBuffName(CBuffType.du) + "-" + Utils.GetNumberString(damage, "0.00"), CBuffType.du, other);
            }
        }
    }

    /// <summary>
    /// Restores full opacity, clears the motion name and crossfades to Idle; BeginBattleRound calls
    /// it before turning the player toward a new target.
    /// </summary>
    private void ResetPlayer()
    {
        playerCtl.SetAlpha(1);
        playerCtl.SetAnimateMotion("");
        playerCtl.CrossFade("Idle", 0, 1);
    }
   
    /// <summary>
    /// Rereads the equip groups chosen on the challenge screen and refreshes the player's power, so
    /// changes made there take effect for the running fight.
    /// </summary>
    public void ChangeChallengeSkill()
    {
        UI_ChallengeEquipment _ui_challenge = MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode").ui_Equipement;
        playerCtl.playerEquipGroup = _ui_challenge.GetEquipGroup();
        playerCtl.DoRefreshStatusPower();
    }
    //根据敌人信息生产一个敌人
    public CControler GenerateNewEnemy(EnemyData enemyData)
    {
        // Returns null outside a group battle or for data without a model; every spawn caller adds
        // the result to playerEnemyCtls only when it is not null.
        if (!isUnderGroupBattle)
        {
            return null;
        }

        if (enemyData.EnemyModel == null)
        {
            Debug.LogError("不能创建没有模型的敌人，uid = " + enemyData.Identity);
            return null;
        }
        // Bosses always face Left; other enemies get a random side normally or the alternating
        // side in ShowMode.
        CControler.Toward towardType = CControler.Toward.Left;
        if (enemyData.enemyType != EnemyData.EnemyType.Boss)
        {
            if (!MonoSinglton<GameConfigMgr>.Instance.gameConfig.ShowMode)
            {
                // The int Range excludes its upper bound, so this yields 0 or 1, the first two
                // Toward values.
                towardType = (CControler.Toward)(UnityEngine.Random.Range(0, 2));
            }
            else
            {
                //根据列表给定的方向
                if (lastToward == CControler.Toward.Left)
                {
                    towardType = CControler.Toward.Right;
                }
                else
                {
                    towardType = CControler.Toward.Left;
                }
                lastToward = towardType;
            }
        }
        // The template is cloned under the object named GameScene, looked up by name on every
        // spawn.
        GameObject enemy = GameObject.Instantiate(enemyTemp,GameObject.Find("GameScene").transform);
        enemy.SetActive(true);
        CControler controler = enemy.GetComponent<CControler>();
        controler.LoadModel(enemyData.EnemyModel);

        //是否带武器
        if(enemyData.gearData != null && enemyData.gearData.gearObj != null)
        {
            // The weapon is parented to a bone of the loaded model found by name, then moved by
            // the configured local offset.
            Transform follow = controler.CharModel.Find(enemyData.gearData.gearFollowBone);
            GameObject equip = GameObject.Instantiate(enemyData.gearData.gearObj, follow);
            equip.transform.localPosition = enemyData.gearData.localPositionOffset;
        }

        // OnCharacterDead finds this enemy's data again by GameObject name, so the name must stay
        // equal to the Identity.
        enemy.name = enemyData.Identity;
        controler.SetToward(towardType);
        // Spawns MaxSpawnDistance behind its own forward direction from the player, so forward
        // points at the player; with max 10 and min 3 it starts 10 units away and is told to run 7
        // of them.
        enemy.transform.position = playerCtl.transform.position + -MonoSinglton<SpawnManager>.Instance.MaxSpawnDistance * controler.CForward;
        controler.RunForwardDistance(MonoSinglton<SpawnManager>.Instance.MaxSpawnDistance - MonoSinglton<SpawnManager>.Instance.MinSpawnDistance);
        controler.SetAlpha(1);
        InitEnemyData(controler, enemyData);
        return controler;
    }

    /// <summary>
    /// Sets the enemy type (other types keep the controller's default), scales base stats, loads
    /// skills and pauses the enemy if the battle is paused.
    /// </summary>
    public void InitEnemyData(CControler enemy,EnemyData enemyData)
    {
        if (enemyData.enemyType == EnemyData.EnemyType.Snotlings)
        {
            enemy.SetCType(CControler.CType.Snotlings);
        }
        else if (enemyData.enemyType == EnemyData.EnemyType.Boss)
        {
            enemy.SetCType(CControler.CType.Boss);
        }
        //初始化敌人的属性
        double _multi = 1;
        // Scaling is 1.5 to a power: challenge attackPower or the level's sceneLevelMulti. Power 2
        // gives 2.25, turning 100 health into 225; power 0 leaves stats unchanged.
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
        {
            _multi = Math.Pow(1.5, MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode").attackPower);
        }
        else
        {
            _multi = Math.Pow(1.5, MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().sceneLevelMulti);
        }
        enemy.Status.BaseAttack = enemyData.Attack * _multi;
        enemy.Status.BaseHealth = enemyData.Health * _multi;
        //初始化敌人的技能
        enemy.InitEnemyStatus(enemyData.enemySkillList);
        // An enemy spawned during a pause is frozen at once, matching what PauseBattle did to the
        // enemies already listed.
        if (isPauseBattle)
        {
            enemy.Pause();
        }
    }

    /// <summary>
    /// Same answer as GetOther, taking the controller instead of its isPlayer flag.
    /// </summary>
    public CControler GetCurEnemy(CControler ctl)
    {
        if (!ctl.isPlayer)
        {
            return playerCtl;
        }
        return currentTargetEnemy;
    }

    //移除玩家的敌人
    public void RemovePlayerEnemy(CControler curEnemy)
    {
        // Null is ignored, and removing an enemy that is no longer listed leaves the list
        // unchanged.
        if (curEnemy != null)
        {
            playerEnemyCtls.Remove(curEnemy);
        }
    }

    //切换敌人
    public void SwitchEnemy()
    {
        // The player is put in NullState before any check, even when there are no enemies to
        // choose from.
        playerCtl.SwitchState<NullState>();
        if (playerEnemyCtls.Count > 0)
        {
            CControler _target = null;
            if (!MonoSinglton<GameConfigMgr>.Instance.gameConfig.ShowMode)
            {
                // Holds the shortest distance found so far; null and dead entries are skipped, and
                // on equal distances the earlier entry is kept.
                float _maxDistanceBetweenEnemy = float.MaxValue;
                //先选择最近的一个敌人
                foreach (var item in playerEnemyCtls)
                {
                    if (item != null && !item.Status.isDead)
                    {
                        float distance = Vector3.Distance(item.transform.position, playerCtl.transform.position);
                        if (distance < _maxDistanceBetweenEnemy)
                        {
                            _target = item;
                            _maxDistanceBetweenEnemy = distance;
                        }
                    }
                }//end foreach
            }
            else
            {
                // ShowMode takes the first listed enemy without checking whether it is dead.
                _target = playerEnemyCtls[0];
            }

            currentTargetEnemy = _target;
            // When every entry is null or dead the target stays null, and the next
            // CheckTargetEnemy tick tries again.
            if (currentTargetEnemy == null)
            {
                return;
            }
            UI_Main _ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
            //设置玩家怪朝向
            MonoSinglton<TimerManager>.Instance.ApplyTimer(BattleRoundDelay, () =>
            {
                // BeginBattleRound arms the duel and JudgeBattle starts the first attack. For a
                // boss the duel is not armed yet, so this JudgeBattle returns early and the boss
                // effect callback in BeginBattleRound makes the call instead.
                BeginBattleRound();
                JudgeBattle();
            }, true);
        }
    }

    //手动生成小怪
    private void SpawnSnotlings()
    {
        // Spawns one enemy using the uid SpawnManager currently reports, and records it as one of
        // the player's enemies.
        if (!isUnderGroupBattle)
        {
            return;
        }
        //生成敌人
        EnemyData enemyData = MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(MonoSinglton<SpawnManager>.Instance.GetCurrentEnemyUID());
        CControler enemy = GenerateNewEnemy(enemyData);

        //记录当前玩家的敌人
        if (enemy != null)
        {
            playerEnemyCtls.Add(enemy);
        }
    }
    /// <summary>
    /// Spawn plan state: the flag enables CheckSpawnSnotlings, the first count is how many to
    /// spawn, the second how many have been spawned; RealBeginBattle sets them and ResetBattle
    /// clears them.
    /// </summary>
    bool isCheckSpawnSnotlings = false;
    int NeedSpwanSnotlingsCount = 0;
    int spwanSnotlingsCounter = 0;
    private float _lastSpawnTime = 0;
    /// <summary>
    /// Spawns at most one enemy per SpawnHeap seconds of real time while fewer than
    /// EnemyMaxCountInScreen are alive. Needing 3 with a 1 second heap and cap 2: spawns at 0 and 1
    /// seconds, then waits for a death. Once all are spawned, the next eligible tick turns checking
    /// off.
    /// </summary>
    private void CheckSpawnSnotlings()
    {
        if (!isCheckSpawnSnotlings)
        {
            return;
        }
        // Real time is used here, so the spawn pace does not follow Time.timeScale.
        if (Time.realtimeSinceStartup - _lastSpawnTime >= MonoSinglton<SpawnManager>.Instance.SpawnHeap && playerEnemyCtls.Count < EnemyMaxCountInScreen)
        {
            if (spwanSnotlingsCounter < NeedSpwanSnotlingsCount)
            {
                SpawnSnotlings();
                ++spwanSnotlingsCounter;
                _lastSpawnTime = Time.realtimeSinceStartup;
            }
            else
            {
                isCheckSpawnSnotlings = false;
                spwanSnotlingsCounter = 0;
            }
        }      
    }

    /// <summary>
    /// Reset to 0 when a duel is armed and increased by JudgeBattle; it is the round key used when
    /// clearing and setting up used buffs.
    /// </summary>
    public int curBattleRoundCount { get; private set; }//当前战斗回合，只有伤害判定后才+1

    /// <summary>
    /// Has no group-battle check of its own, but GenerateNewEnemy returns null outside a group
    /// battle, so nothing is added then.
    /// </summary>
    private void SpawnBoss()
    {
        //生成敌人
        EnemyData enemyData = MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(MonoSinglton<SpawnManager>.Instance.GetCurrentEnemyUID());

        CControler enemy = GenerateNewEnemy(enemyData);

        //记录当前玩家的敌人
        if (enemy != null)
        {
            playerEnemyCtls.Add(enemy);
        }
    }

    /// <summary>
    /// Used after the small enemies are cleared or a boss falls, to bring in the next enemy from
    /// SpawnManager's current uid.
    /// </summary>
    private void SpawnBossNext()
    {
        //生成敌人
        if (!isUnderGroupBattle)
        {
            return;
        }
        EnemyData enemyData = MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(MonoSinglton<SpawnManager>.Instance.GetCurrentEnemyUID());

        CControler enemy = GenerateNewEnemy(enemyData);

        //记录当前玩家的敌人
        if (enemy != null)
        {
            playerEnemyCtls.Add(enemy);
        }
    }

    /// <summary>
    /// Public entry to ResetBattle: destroys all enemies and clears the battle flags.
    /// </summary>
    public void EndBattleAndClearAllEnemy()
    {
        ResetBattle();
    }

    /// <summary>
    /// Starts a duel with the current target; showCharEffect false, used by ContinueCurSceneLevel,
    /// skips the boss name effect and its delay.
    /// </summary>
    private void BeginBattleRound(bool showCharEffect=true)
    {
        if (!isUnderGroupBattle)
        { return; }
        //每回合结束时清除自己的铁笔，保留破防，但是破防需要在判定之后重新添加
        playerCtl.ClearSpecialBuff(CBuffType.tiebi);

        // With no target nothing else happens, so the duel stays unarmed.
        if (currentTargetEnemy != null)
        {
            //重置朝向
            ResetPlayer();
            playerCtl.SetToward(CControler.OppositeToward(currentTargetEnemy.toward));

            // Setting the enemy as last attacker makes the next JudgeBattle flip to the player, so
            // the player strikes first unless nextAttackFlag forces a side.
            ctlAtkCharacter = 1;//值为1是敌方，0是玩家
            if (currentTargetEnemy.cType == CControler.CType.Boss)
            {
                if (showCharEffect)
                {
                    // The boss duel is armed only after the effect ends, and this callback calls
                    // JudgeBattle itself because the earlier call from SwitchEnemy returned before
                    // the duel was armed.
                    Utils.ShowCharEffect("TestCharEffect", BossCharEffectTime, new Vector2(0, 100));
                    MonoSinglton<TimerManager>.Instance.ApplyTimer(BossCharEffectTime, () =>
                    {
                        MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ResetEnemyHealthBar();
                        battleRoundTimer = 0;
                        curBattleRoundCount = 0;
                        isUnderSingleBattle = true;
                        JudgeBattle();
                    }, true);
                   
                }
                else
                {
                    // Arms the duel at once without resetting the enemy health bar and without
                    // calling JudgeBattle; the caller does that.
                    battleRoundTimer = 0;
                    curBattleRoundCount = 0;
                    isUnderSingleBattle = true;
                }
            }
            else
            {
                MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ResetEnemyHealthBar();
                battleRoundTimer = 0;
                curBattleRoundCount = 0;
                isUnderSingleBattle = true;
            }

        }
    }
    /// <summary>
    /// Zeroed whenever a duel is armed; nothing in this class advances it.
    /// </summary>
    [HideInInspector]
    public float battleRoundTimer = 0;
    int nextAttackFlag = 0;//0：下一个攻击不是我，1：下一个攻击是我（双击），2：下一个攻击是你（双击）
    int ctlAtkCharacter;//0：玩家，1：敌人
    /// <summary>
    /// Set by CtlAttack and while both fighters are in ToghterMoveState; CheckBattleRound only
    /// judges again after it was set, so a judgement follows an attack that has finished.
    /// </summary>
    bool isAttacking = false;
    /// <summary>
    /// Kept across calls of EnemyDieEffect and toggled per orb, so orb rotations alternate between
    /// a random angle and none.
    /// </summary>
    int sign = 0;
    /// <summary>
    /// Polled from Update during a group battle. When either side is dead it stops, leaving death
    /// handling to play out. The next JudgeBattle fires on the first frame both are in IdleState
    /// after isAttacking was set.
    /// </summary>
    public void CheckBattleRound()
    {
        if (isUnderSingleBattle)
        {
            if (currentTargetEnemy.Status.isDead || playerCtl.Status.isDead)
            {
                return;
            }
            // Moving together into range also counts as attacking, so reaching Idle after that
            // move triggers the next judgement.
            if (currentTargetEnemy.CurState == "ToghterMoveState" && playerCtl.CurState == "ToghterMoveState")
            {
                isAttacking = true;
            }
            else if (isAttacking && (currentTargetEnemy.CurState == "IdleState" && playerCtl.CurState == "IdleState"))
            {
                isAttacking = false;
                JudgeBattle();
            }
        }
    }

    public bool isAtkCritical { get; private set; } = false;//判断当前攻击是否暴击
    public BattleJudgeData curJudgeBattle { get; private set; }

    /// <summary>
    /// Decides one exchange: clears buffs from this round, chooses the attacker, sets its attack,
    /// buffs and crit, starts the move through CtlAttack and increases the round count. Returns
    /// early with no target, a dead fighter or no armed duel.
    /// </summary>
    public void JudgeBattle()
    {
        if (currentTargetEnemy == null)
        {
            return;
        }
        if (currentTargetEnemy.Status.isDead || playerCtl.Status.isDead)
        {
            return;
        }
        //因为回合制美化需要多处判定交错，所以这里加了个判定区分真正进入战斗
        if (!isUnderSingleBattle)
        {
            return;
        }
        // Crit state is reset before any branch so a branch that does not attack leaves no stale
        // crit for DamageOther.
        isAtkCritical = false;
        criticalRate = 1;
        // Both sides drop the used buffs filed under their current attack uid for this round
        // count.
        playerCtl.ClearUsedBuff(playerCtl.curAttackUid, curBattleRoundCount);
        currentTargetEnemy.ClearUsedBuff(currentTargetEnemy.curAttackUid, curBattleRoundCount);
        // With no equip groups the enemy attacks on every call; turn order and nextAttackFlag are
        // skipped, and the early return also skips the BlockingMode round check at the end.
        if (playerCtl.playerEquipGroup.Count <= 0)
        {
            //玩家没有可用武功，只有敌人出招
            EnemyData.EnemySkill enemySkill = currentTargetEnemy.GetCurEnemySkill();
            SkillData skillData = MonoSinglton<GameConfigMgr>.Instance.FindSkillData(enemySkill.SkillIdentity);
            if (skillData != null)
            {
                double _value = currentTargetEnemy.Status.BaseAttack * enemySkill.SkillRate;
                currentTargetEnemy.Status.SetTotalAttack(_value);
                CtlAttack(currentTargetEnemy, skillData);
                // The round is counted here because this branch returns before the shared
                // increment below.
                curBattleRoundCount += 1;
                isAtkCritical = currentTargetEnemy.cBuffer.RandomIsCritical();   //随机是否暴击
                criticalRate = isAtkCritical ? 1.5f : 1.0f;

                // Predicts the hit with the new crit rate; if it would reach the player's current
                // health, the skill name effect is shown before the blow lands.
                if (currentTargetEnemy.cBuffer.CalculateRealDamage(_value, playerCtl.cBuffer, criticalRate) >= playerCtl.Status.GetCurrentHealth())
                {
                    currentTargetEnemy.ShowCharEffect(skillData.skillName, 1.4f, new Vector2(-20, 100), "MagicChargeYellow,0,1,0", 0.5f, false);
                }
            }
            else
            {
                Debug.LogError("找不到武功数据，UID = " + enemySkill.SkillIdentity);
            }
            return;
        }
        // Turn order: flag 1 gives the player the turn even if the player just attacked, flag 2
        // does the same for the enemy, and with flag 0 the attacker alternates.
        if (nextAttackFlag == 1)//下一次就是玩家攻击
        {
            ctlAtkCharacter = 0;
            nextAttackFlag = 0;
        }
        else if (nextAttackFlag == 2)//下一次就是敌人攻击
        {
            ctlAtkCharacter = 1;
            nextAttackFlag = 0;
        }
        else if (ctlAtkCharacter == 0)
        {
            ctlAtkCharacter = 1;
        }
        else
        {
            ctlAtkCharacter = 0;
        }
        EquipGroup eGroup;
        if (ctlAtkCharacter == 0)
        {
            //获得一套武功进行战斗
            eGroup = playerCtl.GetCurEquipGroup();
            if (MonoSinglton<GameManager>.Instance.gameMode != GameManager.GameMode.ChallengeMode)
            {
                UI_Main _ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
                _ui_main.SetCurrentUseEquip(playerCtl.currentRoundSkill);
            }
            else
            {
                UI_ChallengeMode _ui_challenge = MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode");
                _ui_challenge.SetCurrentUseEquip(playerCtl.currentRoundSkill);
            }
            // With no group this turn, the round is counted and the method recurses at once; the
            // side has just flipped to the player, so the recursive call gives the enemy the turn.
            if (eGroup == null)
            {
                curBattleRoundCount += 1;
                JudgeBattle();
                return;
            }
            else
            {

                double _value = 0;
                int _groupIndex = 0;
                // Challenge mode takes the base attack of the skill at the challenge index; other
                // modes scale the current skill by 1.5 to the group level, e.g. level 2 gives 2.25
                // times.
                if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
                {
                    _value = eGroup.group.GetSingleSkillData(playerCtl.getCurChallengeSkillGroupIndex()).BaseAttack;
                    playerCtl.Status.CalculatePlayerAtk(_value, (SkillGroupData.GroupType)eGroup.group.groupType, playerCtl.getCurChallengeSkillGroupIndex());
                    _groupIndex = playerCtl.getCurChallengeSkillGroupIndex();
                }
                else
                {
                    _value = eGroup.group.GetCurrentSingleSkill().BaseAttack * Math.Pow(1.5, eGroup.groupLv);
                    playerCtl.Status.CalculatePlayerAtk(_value, (SkillGroupData.GroupType)eGroup.group.groupType, eGroup.group.groupIndex);
                    _groupIndex = eGroup.group.groupIndex;
                }

                // Type and index are joined as text, e.g. type 1 and index 2 give "12".
                curPlayerGroupID = eGroup.group.groupType.ToString() + _groupIndex;

                //处理Buff列表重复问题
                //因为在新的机制下，Buff只可能会有两种修改方式：一个更小的数决定，一种是最小buff决定
                //前一种情况最后使用的武功随意，后一种情况就需要添加比较了

                List<BuffData> removeBuffList = new List<BuffData>();

                // Walks star levels from the highest down to 1 and keeps the first buff of each
                // type, so for a type shared by several levels the highest level's buff is kept.
                int _starLevel = eGroup.group.GetStarLevel(_groupIndex);
                List<CBuffType> AllBuffTypeID = new List<CBuffType>();
                // A star level of 0 or less leaves the list empty, so no new used buffs are added
                // this turn.
                for (int i = _starLevel; i > 0; i--)
                {
                    BuffData _buffData = eGroup.group.GetSingleSkillData(_groupIndex, i).buffData;
                    if (!AllBuffTypeID.Contains(_buffData.buffType))
                    {
                        removeBuffList.Add(_buffData);
                        AllBuffTypeID.Add(_buffData.buffType);
                    }
                }

                // Poison already on the enemy is settled before this turn's buffs are registered.
                currentTargetEnemy.cBuffer.CheckDuDamage();//先结算毒

                playerCtl.AddUsedBuff(removeBuffList, playerCtl.curAttackUid, curBattleRoundCount);//3.将刚刚使用的技能的buff添加到技能发起buff列表中

                //4.设置技能发起buff列表中的buff的使用回合数及使用条件
                int _type = int.MaxValue - Utils.GetBuffTypeFilter(CBuffType.du, CBuffType.qianghua, CBuffType.paidu);
                // The mask is int.MaxValue less the filter value for du, qianghua and paidu, which
                // leaves those three types out of the setup.
                playerCtl.SetUpUsedBuff(playerCtl.curAttackUid, curBattleRoundCount, _type);

                //技能增幅
                SkillData skillData = eGroup.group.GetSkillData(_groupIndex);
                isAtkCritical = playerCtl.cBuffer.RandomIsCritical();   //随机是否暴击
                // A player crit multiplies by 1.5 plus the equipment bonus, e.g. a bonus of 0.3
                // gives 1.8; a non-crit uses 1.
                criticalRate = isAtkCritical ? 1.5f + playerCtl.cEquipment.GetCriticalDmgEnhance() : 1;

                // Predicted with the total attack CalculatePlayerAtk just set; a lethal prediction
                // shows the skill name above the player.
                if (playerCtl.cBuffer.CalculateRealDamage(playerCtl.Status.GetAttack(), currentTargetEnemy.cBuffer, criticalRate) >= currentTargetEnemy.Status.GetCurrentHealth())
                {
                    playerCtl.ShowCharEffect(skillData.skillName, 1.4f, new Vector2(-20, 100), "MagicChargeYellow,0,1,0", 0.5f, false);
                }
                CtlAttack(playerCtl, skillData);

                //**************添加二连击道具：固定概率出现*************
                nextAttackFlag = (playerCtl.cBuffer.RandomIsNextAttack()) ? 1 : nextAttackFlag;
                if (nextAttackFlag == 1)
                {
                    BuffHelper.ShowBuffText(CBuffType.lianji, Utils.GetBuffTypeFilter(CBuffType.lianji), playerCtl);
                }
            }
        }
        else if (ctlAtkCharacter == 1)
        {
            //获取敌方出招
            EnemyData.EnemySkill enemySkill = currentTargetEnemy.GetCurEnemySkill();

            // Poison already on the player is settled at the start of every enemy turn.
            playerCtl.cBuffer.CheckDuDamage();//开始需要判定伤害
            currentTargetEnemy.AddUsedBuff(new List<BuffData> { enemySkill.buffData }, currentTargetEnemy.curAttackUid, curBattleRoundCount);//3.将刚刚使用的技能的buff添加到技能发起buff列表中

            //4.设置技能发起buff列表中的buff的使用回合数及使用条件
            int _type = int.MaxValue - Utils.GetBuffTypeFilter(CBuffType.du, CBuffType.qianghua, CBuffType.paidu,CBuffType.shixue);
            // The enemy's mask also leaves out shixue, on top of the three types excluded for the
            // player.
            currentTargetEnemy.SetUpUsedBuff(currentTargetEnemy.curAttackUid, curBattleRoundCount, _type);

            SkillData skillData = MonoSinglton<GameConfigMgr>.Instance.FindSkillData(enemySkill.SkillIdentity);
            if (skillData != null)
            {
                double _value = currentTargetEnemy.Status.BaseAttack * enemySkill.SkillRate;
                currentTargetEnemy.Status.SetTotalAttack(_value);
                CtlAttack(currentTargetEnemy, skillData);
                isAtkCritical = currentTargetEnemy.cBuffer.RandomIsCritical();   //随机是否暴击
                criticalRate = isAtkCritical ? 1.5f : 1.0f;

                if(currentTargetEnemy.cBuffer.CalculateRealDamage(_value, playerCtl.cBuffer, criticalRate)>=playerCtl.Status.GetCurrentHealth())
                {
                    currentTargetEnemy.ShowCharEffect(skillData.skillName, 1.4f, new Vector2(-20, 100), "MagicChargeYellow,0,1,0", 0.5f, false);
                }

                //**************添加二连击道具：固定概率出现*************
                nextAttackFlag = (currentTargetEnemy.cBuffer.RandomIsNextAttack()) ? 2 : nextAttackFlag;
                if (nextAttackFlag == 2)
                {
                    BuffHelper.ShowBuffText(CBuffType.lianji, Utils.GetBuffTypeFilter(CBuffType.lianji), currentTargetEnemy);
                }
            }
            else
            {
                Debug.LogError("找不到武功数据，UID = " + enemySkill.SkillIdentity);
            }
        }
        // Counted for both sides, including when the enemy skill data was not found.
        curBattleRoundCount += 1;

        // BlockingMode is won by lasting rounds: with succeedRoundCount 10, the result shows on
        // the call that brings the count to 10.
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.BlockingMode)
        {
            UI_BlockingMode _ui_blocking = MonoSinglton<UIMgr>.Instance.FindUI<UI_BlockingMode>("UI_BlockingMode");

            if(curBattleRoundCount>=_ui_blocking.succeedRoundCount)
            {
                _ui_blocking.showResult(true);
            }
        }


    }

    /// <summary>
    /// Starts the attacker's move. Records the skill range and side in curJudgeBattle, so
    /// RealBeginBattle must have created it. If the fighters are farther apart than the range, both
    /// enter ToghterMoveState and CheckBattleRound judges again later; otherwise the attacker goes
    /// straight to the skill's state.
    /// </summary>
    private void CtlAttack(CControler attacker, SkillData skillData)
    {
        isAttacking = true;
        attacker.EqupeSkill(skillData);
        // BattleTarget stores whether the player is the attacker.
        curJudgeBattle.BattleDistance = skillData.attackDistance;
        curJudgeBattle.BattleTarget = attacker.isPlayer;
        SetControlerToward();

        // Facing is set first from positions, and only the z gap counts; with no target the gap is
        // 0, so the skill state is entered directly.
        if (CharacterDiantance > curJudgeBattle.BattleDistance)
        {
            attacker.SwitchState<ToghterMoveState>();
            GetOther(attacker.isPlayer).SwitchState<ToghterMoveState>();
        }
        else
        {
            attacker.SwitchState(skillData.stateName);
        }
    }

    /// <summary>
    /// Fires at most one death per call, and the player's death is checked first if both are dead.
    /// </summary>
    public void CheckDeath()
    {
        //敌人和玩家都在动画里播，对应时机：被杀死时
        if (playerCtl.Status.isDead)
        {
            playerCtl.Status.InvokeOnDead();
        }
        else if (currentTargetEnemy != null && currentTargetEnemy.Status.isDead)
        {
            currentTargetEnemy.Status.InvokeOnDead();
        }
    }

    /// <summary>
    /// Handles a death. For an enemy: removes it, clears enemy-applied buffs, applies kill heal and
    /// rewards, then picks the next step from the immediate-boss flag, the enemy type and the game
    /// mode. For the player it ends the battle as a loss.
    /// </summary>
    public void OnCharacterDead(CControler controler)
    {
        if (!controler.isPlayer)
        {
            RemovePlayerEnemy(controler);
            deadEnemyCtls.Add(controler);
            //这种情况是敌人死了，也就是玩家胜利了
            //所有敌人Buff立即消失
            playerCtl.ClearSpecialBuff(CBuffType.du);
            playerCtl.ClearSpecialBuff(CBuffType.pofang);
            playerCtl.ClearSpecialBuff(CBuffType.shuairuo);
            // Only the group id "00" re-applies qianghua buffs to the player after a kill.
            if (curPlayerGroupID == "00")
            {
                playerCtl.SetUpUsedBuff(playerCtl.curAttackUid, curBattleRoundCount, Utils.GetBuffTypeFilter(CBuffType.qianghua));
            }

            //下面跟杀掉怪的属性有关：吸血和误杀后加血
            //胜利时的效果放在这里做，每次打败一个怪之后都会触发
            float healEnhance = playerCtl.cEquipment.GetHealAddtion();
            // Kill heal is scaled by the equipment heal bonus; only a positive amount heals and
            // shows text.
            double _healValue = playerCtl.cBuffer.CalculateKillHeal(controler.Status) * healEnhance;
            if (_healValue > 0)
            {
                Recover(playerCtl, _healValue);
                BuffHelper.ShowHealEffect(playerCtl);

                BuffHelper.ShowBuffText(BuffHelper.GetBuffName(CBuffType.shixue) + "+" + Utils.GetNumberString(_healValue, "0.00"), CBuffType.shixue, playerCtl);
            }
            // Rewards are given before the branches below; the enemy data is found again by
            // GameObject name.
            OnBattleEnd(true, MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(controler.name));

            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ShowLvUpBox();
            

            // A pending boss switch stops spawning and both battle flags, sends every remaining
            // enemy running 3 units, and shows a result with clickBoss true instead of continuing
            // this level.
            if (_ImmChallengeBoss)
            {
                _ImmChallengeBoss = false;

                isUnderGroupBattle = false;
                isUnderSingleBattle = false;
                isCheckSpawnSnotlings = false;
                foreach (var item in playerEnemyCtls)
                {
                    item.RunForward(3f);
                }
                ShowResult(true, true, true);

                Debug.Log("Change To Boss Level!");

            }
            else
            {
                //下面才是正常挑战流程
                if (controler.cType == CControler.CType.Snotlings)
                {
                    MonoSinglton<SpawnManager>.Instance.KillSnotling();

                    //检测是否已经不存在小怪了
                    if (MonoSinglton<SpawnManager>.Instance.isKillAllSnotling())
                    {
                        // When no small enemies remain: ShowMode plays the orbs and brings the
                        // boss, challenge mode brings a boss only for mixed data and ends for
                        // small-enemy-only data, and level mode plays the orbs and shows the
                        // result.
                        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ShowMode)
                        {
                            EnemyDieEffect(controler.gameObject, false);
                            SpawnBossNext();
                        }
                        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
                        {
                            // When mixed data is reported, the boss follows; when only small
                            // enemies are reported, the challenge ends; when neither, nothing
                            // happens here.
                            if (MonoSinglton<SpawnManager>.Instance.isEnemyMixed())
                            {
                                SpawnBossNext();
                            }
                            else if(MonoSinglton<SpawnManager>.Instance.OnlyContainSnotlings())
                            {
                                ShowResult(true, true);
                            }
                        }
                        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
                        {
                            EnemyDieEffect(controler.gameObject, false);
                            ShowResult(true, true);
                        }
                    }
                    else
                    {
                        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
                        {//由于无限扩增的特性，没打完一个怪就跳到这里，比较恶心
                            //安全机制，不需要弹出结算界面
                        }
                        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
                        {
                            EnemyDieEffect(controler.gameObject, false);
                        }
                    }
                }
                else
                {
                    // A non-small enemy in level mode shows the result first and then five orbs.
                    if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
                    {
                        ShowResult(true, false);
                        EnemyDieEffect(controler.gameObject, true);
                    }
                    else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
                    {
                        //杀掉Boss之后判定后面是否还有数据，判定id后面是否还有数据
                        //有的话调用生成怪物的方法就好了
                        //无限挑战模式
                        if (MonoSinglton<SpawnManager>.Instance.OnlyContainBoss())
                        {
                            // Boss-only challenge data ends when SpawnManager reports the spawn
                            // finished and otherwise brings the next boss; with mixed data a boss
                            // kill ends the challenge.
                            if (MonoSinglton<SpawnManager>.Instance.isCurSpawnEnd())
                            {
                                //安全机制，停止挑战，弹出结算界面
                                ShowResult(true);
                            }
                            else
                            {
                                SpawnBossNext();
                            }
                        }
                        else
                        {
                            if (MonoSinglton<SpawnManager>.Instance.isEnemyMixed())
                            {
                                ShowResult(true);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // A player death ends the battle as a loss; the data lookup uses the player object's
            // name.
            OnBattleEnd(false, MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(controler.name));
        }
    }

    /// <summary>
    /// Plays 5 orbs for a boss and 3 otherwise at the enemy's screen position. The sign flips
    /// before each orb, so the first orb after sign 0 gets a random angle from -135 to -46 degrees
    /// (the int upper bound is excluded) and the next gets 0.
    /// </summary>
    private void EnemyDieEffect(GameObject enemyGo, bool isBoss)
    {
        int EffectAmount = 0;
        if (isBoss)
        {
            EffectAmount = 5;
        }
        else
        {
            EffectAmount = 3;
        }
        // The enemy's position is converted to UI space on every pass, with the UI and UICamera
        // objects looked up by name.
        for (int i = 0; i < EffectAmount; i++)
        {
            Vector3 canvasPoint = Camera.main.WorldToScreenPoint(enemyGo.transform.position);
            Vector2 uguiPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GameObject.Find("UI").GetComponent<RectTransform>(), canvasPoint, GameObject.Find("UICamera").GetComponent<Camera>(), out uguiPoint);//将世界坐标转换成UGUI坐标
            GameObject diePref = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Effect/PowerOrbSmallYellow"));
            diePref.transform.SetParent(GameObject.Find("DieEffect").transform);
            diePref.transform.localScale = new Vector3(100, 100, 100);
            diePref.transform.localPosition = uguiPoint;
            if (sign == 0)
            {
                sign = 1;
            }
            else if (sign == 1)
            {
                sign = 0;
            }
            // The large local scale above and this z rotation set the size and heading of each
            // orb.
            diePref.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, sign * UnityEngine.Random.Range(-135, -45)));//让其移动

        }
    }

    /// <summary>
    /// nextLevel and clickBoss only reach the UI_Main result used by ShowMode and SceneLevelMode;
    /// the two other modes take just the win flag. The result is then reported to BlockHelper
    /// whatever the mode.
    /// </summary>
    private void ShowResult(bool win, bool nextLevel = true, bool clickBoss = false)
    {
        switch (MonoSinglton<GameManager>.Instance.gameMode)
        {
            case GameManager.GameMode.ShowMode:
                MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ShowResult(win, nextLevel, clickBoss);
                break;
            case GameManager.GameMode.SceneLevelMode:
                MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ShowResult(win, nextLevel, clickBoss);
                break;
            case GameManager.GameMode.ChallengeMode:
                MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode").showResult(win);
                break;
            case GameManager.GameMode.BlockingMode:
                MonoSinglton<UIMgr>.Instance.FindUI<UI_BlockingMode>("UI_BlockingMode").showResult(win);
                break;
        }
        BlockHelper.sendBlockResult(MonoSinglton<GameManager>.Instance.gameMode);
    }

    //双方都会调用
    private void OnBattleEnd(bool win, EnemyData enemyData)
    {
        // A win ends only the duel, so CheckTargetEnemy can choose the next enemy; a loss also
        // ends the group battle below.
        isUnderSingleBattle = false;
        UI_Main _ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        if (win)
        {
            SceneLevelData levelData = MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel();
            // Money multiplier is the acupoint bonus while double-bonus time remains, else 1, plus
            // the equipment bonus; a bonus of 2 and equipment 0.5 give 2.5 times the level's
            // reward.
            float _moneyMulti = (MonoSinglton<GameManager>.Instance.GetDoubleBonusRestTime() > 0 ? playerCtl.cAcupoint.GetBonusMulti() : 1) + playerCtl.cEquipment.GetMoneyAddtion();
            MonoSinglton<GameManager>.Instance.GainMoney(_moneyMulti * levelData.RewardMoney);
            if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
            {
                
                // On a boss level in level mode, the reward window opens and the level advances
                // and the background check runs only from its callback.
                if (levelData.isBossLevel)
                {
                    AwardConfig _awardConfig = MonoSinglton<GameConfigMgr>.Instance.FindAwardConfig(levelData.DropUid);
                    UI_Reward _ui_reward = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Reward>("UI_Reward");
                    Tea.onEvent("open_box", new Dictionary<string, object>
                    {
                        {"box_type", "bossBox"},
                        {"box_source", "stage"},
                        {"open_type", "free"},
                    });
                    _ui_reward.ShowReward(_awardConfig, () => {
                        ChangeNextLevel();
                        MonoSinglton<BackgroundManager>.Instance.CheckNomalChangeBg(MonoSinglton<GameManager>.Instance.GetPlayerData().currentSceneLevel+1);
                    });
                    
                }
            }
        }
        else
        {
            isUnderGroupBattle = false;
            _ImmChallengeBoss = false;
            if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
            {
                bool myRealFail = true;

                SceneLevelData cur = MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel();
                // A failure on level 20 is recorded once and saved straight away.
                if(cur.LevelID == 20)
                {
                    if (!MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().failedAt20Level)//这个只有不是咱打败的才会记录
                    {
                        MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().failedAt20Level = true;
                        Singlton<SaveDataMgr>.Instance.SavePlayerData(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1());
                    }
                }
                if (cur.isBossLevel)
                {
                    // A boss level above 25 can revive once while canReborn holds: the reborn
                    // window is shown after 1 second and the failure handling below is skipped.
                    // RealBeginBattle sets canReborn true again for each boss level.
                    if(cur.LevelID>25&&canReborn)
                    {
                        Debug.Log("Boss关卡复活!");
                        canReborn = false;//千万别忘了复活完这个值置为false
                        myRealFail = false;

                        MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, () =>
                        {
                            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").showReborn = true;
                        }, true);
                    }
                    else
                    {
                        // Without a revive, the failed boss level ID is stored in the player data.
                        MonoSinglton<GameManager>.Instance.GetPlayerData().failedBossLevel = cur.LevelID;
                    }
                }

                //Boss关卡复活机制：记录一个bool，默认为true
                //players复活成功后赋值为false，并且不能再复活了
                //复活失败后赋值为true
                //不为boss关卡玩家也赋值为true；
                if (myRealFail)
                {
                    SceneBatttleFailed();
                }
            }
            else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
            {
                ShowResult(false);
            } else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.BlockingMode)
            {
                ShowResult(false);
            }
        }
    }

    //继续挑战，在失败处
    bool canReborn = true;
    /// <summary>
    /// Revives the player and, after 1 second plus BattleRoundDelay, re-enables the group battle
    /// and restarts the duel without the boss effect, then judges at once.
    /// </summary>
    public void ContinueCurSceneLevel()
    {
        Tea.AddBattleData("if_resurgence", true);
        playerCtl.Status.Reborn();
        playerCtl.SwitchState<GetUpState>();
        MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ShowBar();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(1+BattleRoundDelay,()=>
        {
            isUnderGroupBattle = true;
            // BeginBattleRound zeroes the round count, so it is saved and put back to keep the
            // used-buff round keys continuous.
            int _count = curBattleRoundCount;
            BeginBattleRound(false);
            curBattleRoundCount = _count;
            JudgeBattle();
        }, true);
    }

    /// <summary>
    /// Shows the loss result, then sends every remaining enemy running 3 units after half a second.
    /// </summary>
    public void SceneBatttleFailed()
    {
        ShowResult(false);
        foreach (var item in playerEnemyCtls)
        {
            CControler restEnemy = item;
            // The lambda runs later and uses the restEnemy local taken for each entry.
            MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
            {
                restEnemy.RunForward(3f);
            }, true);
        }
    }

    /// <summary>
    /// Revives the player and, after 2 seconds, moves back one level, starts that level's battle
    /// and saves.
    /// </summary>
    public void RebattleLastLevel()
    {
        playerCtl.Status.Reborn();
        playerCtl.SwitchState<GetUpState>();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(2f, () =>
        {
            MonoSinglton<GameManager>.Instance.LastSceneLevel();
            MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
            MonoSinglton<GameManager>.Instance.Save();
        }, true);
    }

    /// <summary>
    /// After 0.2 seconds, clears the fight, moves to the next level and saves; the next battle
    /// starts only when the guide check returns false.
    /// </summary>
    public void ChangeNextLevel()
    {
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.2f, () =>
        {
            ResetBattle();
            //检测引导：如果Player第一次进入关卡3-6 则开始第一次引导 3-0

            MonoSinglton<GameManager>.Instance.NextSceneLevel();
            MonoSinglton<GameManager>.Instance.Save();

            // When the guide check returns true, no battle is started from here.
            if (!MonoSinglton<GuideManager>.Instance.CheckGuideState())
                MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
        }, true);
    }

    /// <summary>
    /// Makes the two fighters face each other from their z positions; with no target nothing
    /// changes.
    /// </summary>
    private void SetControlerToward()
    {
        if(currentTargetEnemy == null)
        {
            return;
        }
        // With equal z the else branch runs, so the player faces Right.
        if (playerCtl.transform.position.z > currentTargetEnemy.transform.position.z)
        {
            playerCtl.SetToward(CControler.Toward.Left);
            currentTargetEnemy.SetToward(CControler.Toward.Right);
        }
        else
        {
            currentTargetEnemy.SetToward(CControler.Toward.Left);
            playerCtl.SetToward(CControler.Toward.Right);
        }
    }

    /// <summary>
    /// Gap along z only, and 0 when there is no target.
    /// </summary>
    public float CharacterDiantance
    {
        get
        {
            if (currentTargetEnemy != null)
            {
                return Mathf.Abs(playerCtl.transform.position.z - currentTargetEnemy.transform.position.z);
            }
            return 0;
        }
    }

    //目标检测，每次间隔检测
    float _checkTargetTimer = 0;
    /// <summary>
    /// Counts scaled frame time and, each CheckTargetHeap seconds outside a duel, switches target
    /// when the current one is missing or dead. Any exception clears the target so the next tick
    /// selects again.
    /// </summary>
    private void CheckTargetEnemy()
    {
        try
        {
            _checkTargetTimer += Time.deltaTime;
            if (_checkTargetTimer >= CheckTargetHeap)
            {
                // Subtracting keeps the leftover time so checks stay on a steady period.
                _checkTargetTimer -= CheckTargetHeap;

                if (!isUnderSingleBattle)
                {
                    if (currentTargetEnemy == null || currentTargetEnemy.Status.isDead)
                    {
                        SwitchEnemy();
                    }

                }
            }
        }
        catch (Exception e)
        {
            // With the target cleared, the next tick runs SwitchEnemy again.
            currentTargetEnemy = null;
            Debug.LogError(e.Message + "\r\n" + e.StackTrace);
        }
    }

    /// <summary>
    /// Read by InitEnemyData to pause new spawns and by CheckBattleDown to skip the watchdog.
    /// </summary>
    public bool isPauseBattle { get; private set; }

    /// <summary>
    /// A second call while already paused returns early; ResumeBattle has no such check and resumes
    /// the player and every listed enemy on each call.
    /// </summary>
    public void PauseBattle()
    {
        if (isPauseBattle)
        {
            return;
        }
        isPauseBattle = true;
        playerCtl.Pause();
        foreach (var item in playerEnemyCtls)
        {
            item.Pause();
        }
    }

    public void ResumeBattle()
    {
        isPauseBattle = false;
        playerCtl.Resume();
        foreach (var item in playerEnemyCtls)
        {
            item.Resume();
        }
    }

    float lastUpdate;
    /// <summary>
    /// Real time is stamped each frame, while the checks below use Time.deltaTime. Spawning, target
    /// and round checks run only during a group battle.
    /// </summary>
    void Update()
    {
        float nowTime = Time.realtimeSinceStartup;
        float deltaTime = nowTime - lastUpdate;
        lastUpdate = Time.realtimeSinceStartup;
        if (isUnderGroupBattle)
        {
            CheckSpawnSnotlings();

            CheckTargetEnemy();

            CheckBattleRound();
        }
        // The watchdog runs every frame, in or out of a group battle.
        CheckBattleDown(Time.deltaTime);
    }

    /// <summary>
    /// 战斗卡死检测
    /// </summary>
    float battleDownTime = 0, checkEnemyDownTime = 0,checkOutBattleTime=0;
    /// <summary>
    /// Watchdog with three timers: no target during a battle for 10 seconds restarts the level
    /// battle; enemies present with the player in NullState or IdleState for 5 seconds forces a new
    /// target; no group battle for more than 10 seconds restarts too. It runs only with UI_Main on
    /// top, the battle unpaused and GDTAD.playing false.
    /// </summary>
    void CheckBattleDown(float heap)
    {
        if (!(MonoSinglton<UIMgr>.Instance.TopUI is UI_Main))
            return;
        if (isPauseBattle)
            return;
        if (GDTAD.playing)
        {
            return;
        }
        // A target that exists, even a dead one, zeroes this timer.
        if (isUnderGroupBattle || isUnderSingleBattle)
        {
            if (currentTargetEnemy == null)
            {
                battleDownTime += heap;
                if (battleDownTime >= 10)
                {
                    battleDownTime = 0;
                    playerCtl.SwitchState<NullState>();
                    ResetBattle();
                    MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
                }
            }
            else
            {
                battleDownTime = 0;
            }
        }

        // Forcing the group flag on and the duel flag off lets SwitchEnemy's callback arm a fresh
        // duel.
        if (playerEnemyCtls.Count > 0)
        {
            if (playerCtl.CurState == "NullState" || playerCtl.CurState == "IdleState")
            {
                checkEnemyDownTime += heap;
                if (checkEnemyDownTime >= 5)
                {
                    checkEnemyDownTime = 0;
                    isUnderGroupBattle = true;
                    isUnderSingleBattle = false;
                    SwitchEnemy();
                }
            }
            else
            {
                checkEnemyDownTime = 0;
            }
        }
        else
        {
            checkEnemyDownTime = 0;
        }

        // Outside a group battle a restart happens after just over 10 seconds of UI_Main time, so
        // it also covers the pause between levels when they run long.
        if (!isUnderGroupBattle)
        {
            checkOutBattleTime += heap;
            if (checkOutBattleTime > 10)
            {
                checkOutBattleTime = 0;
                playerCtl.SwitchState<NullState>();
                ResetBattle();
                MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
            }
        }
        else
        {
            checkOutBattleTime = 0;
        }
    }

    /// <summary>
    /// Destroys all live and dead enemy objects at once, clears both lists, the target and the
    /// battle and spawn flags. Round count, turn state and curJudgeBattle are kept; RealBeginBattle
    /// resets the turn state.
    /// </summary>
    private void ResetBattle()
    {
        foreach (var item in playerEnemyCtls)
        {
            GameObject.DestroyImmediate(item.gameObject);
        }
        // The list is cleared after destruction, so it never holds destroyed entries afterwards.
        playerEnemyCtls.Clear();

        foreach (var item in deadEnemyCtls)
        {
            if(item != null)
            {
                GameObject.DestroyImmediate(item.gameObject);
            }
        }
        deadEnemyCtls.Clear();

        if (currentTargetEnemy != null)
        {
            if (currentTargetEnemy != null)
            {
                GameObject.DestroyImmediate(currentTargetEnemy);
            }
            currentTargetEnemy = null;
        }

        // With both flags off, Update stops spawning and round checks until a new BeginBattle.
        isUnderGroupBattle = false;
        isUnderSingleBattle = false;
        isCheckSpawnSnotlings = false;
        NeedSpwanSnotlingsCount = 0;
        spwanSnotlingsCounter = 0;
    }

    /// <summary>
    /// Order matters: ResetBattle turns the group flag off, so it is set again only after the spawn
    /// data is loaded. Then the equip groups are chosen by mode, the player is reset to full
    /// status, and RealBeginBattle spawns.
    /// </summary>
    public void BeginBattle(string spawnDataUid)
    {
        ResetBattle();
        MonoSinglton<SpawnManager>.Instance.LoadSpawnData(spawnDataUid);
        isUnderGroupBattle = true;
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
        {
            UI_ChallengeEquipment _ui_challenge = MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode").ui_Equipement;
            playerCtl.playerEquipGroup = _ui_challenge.GetEquipGroup();
        }
        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.BlockingMode){
            // BlockingMode gets five slots, keys 0 to 4, all at group level 1 and sharing one
            // SkillGroup with a single star level of 1.
            Dictionary<int, EquipGroup> _playerGroupa = new Dictionary<int, EquipGroup>();
            SkillGroup sg = new SkillGroup();
            sg.skillStarLevel = new List<int>();
            sg.skillStarLevel.Add(1);
            _playerGroupa.Add(0, new EquipGroup(1, sg));
            _playerGroupa.Add(1, new EquipGroup(1, sg));
            _playerGroupa.Add(2, new EquipGroup(1, sg));
            _playerGroupa.Add(3, new EquipGroup(1, sg));
            _playerGroupa.Add(4, new EquipGroup(1, sg));
            playerCtl.playerEquipGroup = _playerGroupa;
        }
        else
        {
            UI_Equipement _ui_equipment = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ui_Equipement;
            playerCtl.playerEquipGroup = _ui_equipment.GetEquipGroup();
        }
        
        //初始化角色数据，满级，满血
        playerCtl.ResetRoundSkill();
        // Buffs are cleared before InitPlayerStatus reads the groups and Reborn refills the
        // player.
        playerCtl.ClearAllBuff();
        playerCtl.InitPlayerStatus(new List<EquipGroup>(playerCtl.playerEquipGroup.Values));
        playerCtl.Status.Reborn();
        UI_Main _ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        _ui_main.ShowBar();
        _ui_main.enemyBuffArea.ClearAllBuffIcon();
        RealBeginBattle();
    }

    /// <summary>
    /// Prepares turn state and the spawn plan for the current mode: bosses spawn at once, small
    /// enemies are handed to CheckSpawnSnotlings.
    /// </summary>
    private void RealBeginBattle()
    {
        if (curJudgeBattle == null)
        {
            curJudgeBattle = new BattleJudgeData();
        }
        // Enemy as last attacker means the first judgement gives the player the turn.
        nextAttackFlag = 0;
        ctlAtkCharacter = 1;
        // Stops coroutines started on this component before the new fight spawns.
        StopAllCoroutines();
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ShowMode)
        {
            isCheckSpawnSnotlings = true;
            NeedSpwanSnotlingsCount = MonoSinglton<SpawnManager>.Instance.SnotlingsCount;
        }
        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.BlockingMode)
        {
            SpawnBoss();
        }
        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
        {
            SceneLevelData _problemData = MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel();
            Debug.Log("当前关卡 = " + _problemData.LevelID);
            if (_problemData.isBossLevel)
            {
                canReborn = true;
                SpawnBoss();
            }
            else
            {
                canReborn = false;
                isCheckSpawnSnotlings = true;
                spwanSnotlingsCounter = 0;
                NeedSpwanSnotlingsCount = MonoSinglton<SpawnManager>.Instance.SnotlingsCount;
            }
        }
        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
        {
            if (MonoSinglton<SpawnManager>.Instance.OnlyContainBoss())
            {
                SpawnBossNext();
            }
            else
            {
                spwanSnotlingsCounter = 0;
                isCheckSpawnSnotlings = true;
                NeedSpwanSnotlingsCount = MonoSinglton<SpawnManager>.Instance.SnotlingsCount;
            }
            Debug.Log("real begin challenge battle ");
        }
    }

    /// <summary>
    /// Filled by CtlAttack: the range of the skill in use and whether the player is the attacker.
    /// </summary>
    public class BattleJudgeData
    {
        public float BattleDistance;
        public bool BattleTarget;
    }
}
