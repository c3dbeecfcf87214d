/*
 * Loads the game's configuration from Resources assets and CSV tables once, when the singleton
 * wakes, and exposes read-only lookups over it. Awake loads the GameConfig asset first, then runs
 * each Load method, each filling its own dictionary, list or table object, and finally calls
 * gameConfig.InitConfig. Most Find methods return null for an unknown key instead of throwing; the
 * buy, scene-level and challenge lookups rely on their table objects or lists. Lookups depend on
 * Awake having run, because every collection is filled there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class GameConfigMgr : MonoSinglton<GameConfigMgr> {

    /// <summary>
    /// Built by LoadChallenge in asset order, so an entry's position matches its mapIndex.
    /// </summary>
    public List<ChallengeData> ChallengeDatas;



    private Dictionary<String,SkillData> skillDatas = new Dictionary<string, SkillData>();
    
    
    /// <summary>
    /// Returns null for an unknown identity; the dictionary holds the first asset loaded for each
    /// identity.
    /// </summary>
    public SkillData FindSkillData(String identity) {
        if (skillDatas.ContainsKey(identity)) {
            return skillDatas[identity];
        }
        return null;
    }
    
    
    /// <summary>
    /// Never assigned in this class, so it keeps its default of 0 unless another member of the
    /// class sets it.
    /// </summary>
    public int MaxSkillLv { get; private set; }

    
    //  Config
    public GameConfig gameConfig { get; private set; }
    
    

    
    
    private Dictionary<string, EnemyData> enemyIdDatas = new Dictionary<string, EnemyData>();
    /// <summary>
    /// Groups enemies by EnemyLevel, so one level can return several EnemyData in load order.
    /// </summary>
    private Dictionary<int, List<EnemyData>> enemyLvDatas = new Dictionary<int, List<EnemyData>>();
    /// <summary>
    /// Returns the shared list itself, so a caller that changes it changes the stored level group.
    /// </summary>
    public List<EnemyData> FindEnemyDataByLv(int lv) {
        if (enemyLvDatas.ContainsKey(lv)) {
            return enemyLvDatas[lv];
        }
        return null;
    }

    public EnemyData FindEnemyDataByUid(string identity) {
        if (enemyIdDatas.ContainsKey(identity)) {
            return enemyIdDatas[identity];
        }
        return null;
    }

    private Dictionary<String,SpawnData> spawnDatas = new Dictionary<string, SpawnData>();

    public SpawnData FindSpawnData(String uid) {
        if (spawnDatas.ContainsKey(uid)) {
            return spawnDatas[uid];
        }
        return null;
    }

    /// <summary>
    /// Treats level as a zero-based index; with three level infos, level 2 returns the last entry
    /// and level 3 returns null.
    /// </summary>
    public GameConfig.LevelInfo FindLevelInfo(int level) {
        if (gameConfig.levelInfos.Count > level) {
            return gameConfig.levelInfos[level];
        }
        return null;
    }

    public BuyConfigTable.BuyConfigData FindBuyData(int buyLevel) {
        return buyTable.GetBuyData(buyLevel);
    }

    public int MaxBuyLevel {
        get {
            return buyTable.MaxBuyLevel;
        }
    }
    /// <summary>
    /// Linear scan that returns the first group with a matching type, or null if none matches.
    /// </summary>
    public SkillGroupData FindSkillGroup(SkillGroupData.GroupType groupType) {
        
        foreach (var item in gameConfig.skillGroups) {
            if (item.groupType == groupType) {
                return item;
            }
        }
        return null;
    }

    
    /// <summary>
    /// Replaced by a new instance in LoadTable before the CSV is read into it.
    /// </summary>
    private SceneLevelTable sceneLevelTable = new SceneLevelTable();


    public int MaxSceneLevel {  get { return sceneLevelTable.maxSceneLevel;}  }


    public SceneLevelData FindSecenLevelData(int level) {
        return sceneLevelTable.FindSceneLevelData(level);
    }



    private Dictionary<String,AwardConfig> AwardConfigDic = new Dictionary<string, AwardConfig>();

    public AwardConfig FindAwardConfig(String awardID) {
        if (AwardConfigDic.ContainsKey(awardID)) {
            return AwardConfigDic[awardID];
        }
        return null;
    }
    
    
    private Dictionary<String,EquipmentData> equipmentDatas = new Dictionary<string, EquipmentData>();
    
    
   

    
    
    /// <summary>
    /// Order matters: gameConfig must be loaded before LoadChallenge, which reads its
    /// ChallengeAsset, and InitConfig runs only after every other loader has finished.
    /// </summary>
    public override void Awake() {
        base.Awake();
        gameConfig = Resources.Load<GameConfig>("Config/GameConfig");
        LoadSkill();
        LoadEnemy();
        LoadSpawn();
        LoadReward();
        LoadAcupoints();
        LoadTable();
        LoadChallenge();
        LoadEquipment();
        LoadUnit();
        LoadBlueprint();
        LoadDailyMissionConfig();
        gameConfig.InitConfig();
        Debug.Log("Config  Awake");
    }

    public void LoadSkill() {
        var datas  =  Resources.LoadAll<SkillData>("Config/Skills");
        foreach (var item in datas) {
            // Duplicate identities are logged and skipped, so the first asset returned by LoadAll
            // keeps the key.
            if (skillDatas.ContainsKey(item.identity)) {
                Debug.LogError("Skill Data Same Identity = " + item.identity);
                continue;
            }
            skillDatas.Add(item.identity,item);
        }
    }
    
    public void LoadEnemy() {
        var datas  =  Resources.LoadAll<EnemyData>("Config/Enemy");
        foreach (var item in datas) {
            if (!enemyLvDatas.ContainsKey(item.EnemyLevel)) {
                enemyLvDatas.Add(item.EnemyLevel,new List<EnemyData>());
            }
            // The same item goes into both indexes; Dictionary.Add throws ArgumentException if two
            // enemies share an Identity, which stops the remaining loads in Awake.
            enemyLvDatas[item.EnemyLevel].Add(item);
            enemyIdDatas.Add(item.Identity,item);
        }
    }

    
    public void LoadSpawn() {
        var datas  =  Resources.LoadAll<SpawnData>("Config/SpawnEnemy");
        foreach (var item in datas) {
            spawnDatas.Add(item.Identity,item);
        }
    }
    
    public void LoadReward() {
        var datas  =  Resources.LoadAll<AwardConfig>("Config/Reward");
        foreach (var item in datas) {
            // Each reward asset reads its own table before it is registered under its asset name,
            // not an identity field.
            item.LoadTable();
            AwardConfigDic.Add(item.name,item);
        }
    }

    private BuyConfigTable buyTable;

    private void LoadTable() {
        buyTable = new BuyConfigTable();
        // Each table object is created fresh, then filled by CSVTableManager from the given
        // resource path.
        CSVTableManager.Instance.LoadTable("Config/Table/BuyConfig",buyTable);
        sceneLevelTable = new SceneLevelTable();
        CSVTableManager.Instance.LoadTable("Config/Table/SceneLevelTable",sceneLevelTable);
    }

    private void LoadChallenge() {
        ChallengeDatas = new List<ChallengeData>();
        for (int i = 0; i < gameConfig.ChallengeAsset.challengeSet.Count; i++) {
            var item = gameConfig.ChallengeAsset.challengeSet[i];
            // mapIndex records the loop position i, tying the data back to its slot in
            // challengeSet.
            ChallengeData data = new ChallengeData() {
                mapIndex = i,
                mapName =  item.mapName,
                mapIcon =  item.mapIcon,
                mapBigIcon =  item.mapBigIcon,
                unlockLevel = item.unlockLevel,
                awardConfig = item.awardId,
                ChallengeItems = new List<ChallengeData.ChallengeItem>(),
                challengeTips = item.chalengeTips
            };
            data.LoadTable(item.challengeItems);
            ChallengeDatas.Add(data);
        }
    }
    
    
    public EquipmentData FindEquipmentData(String identity) {
        if (equipmentDatas.ContainsKey(identity)) {
            return equipmentDatas[identity];
        }
        return null;
    }

    public List<EquipmentData> FindEquipmentByType(EquipmentData.EquipmentTpye type) {
        // Excludes any equipment whose Identity contains "test" as a case-sensitive substring,
        // e.g. "sword_test01"; the result is a new list built on each call.
        return equipmentDatas.Values.Where(equipment => equipment.equipmentTpye == type&&!equipment.Identity.Contains("test")).ToList();
    }
    
    private void LoadEquipment() {
        var data  =  Resources.LoadAll<EquipmentData>("Config/Equipment");
        foreach (var item in data) {
            // Init runs before registration, so any equipment returned by lookups is already
            // initialised.
            item.Init();
            equipmentDatas.Add(item.Identity, item);
        }
    }


    /// <summary>
    /// Starts at 1, so MaxAcupointIndex changes only when some uid is greater than 1; if only uid 1
    /// exists, the index stays 0.
    /// </summary>
    public int MaxAcupointUid { get; private set; } = 1;
    public int MaxAcupointIndex { get; private set; }
        
    private Dictionary<int,AcupointsData> acupointsDatas = new Dictionary<int, AcupointsData>();

    public AcupointsData FindAcupointsData(int uid) {
        if (acupointsDatas.ContainsKey(uid)) {
            return acupointsDatas[uid];
        }
        return null;
    }
    
    private void LoadAcupoints() {
        var data  =  Resources.LoadAll<AcupointsData>("Config/Acupoint");
        foreach (var item in data) {
            var uid  = item.uid;
            acupointsDatas.Add(uid, item);
            // Tracks the highest uid seen and the last index of that entry's acupoints list, e.g.
            // uids 1, 3, 2 end with MaxAcupointUid 3 and the index from uid 3's list.
            if (uid > MaxAcupointUid) {
                MaxAcupointUid = item.uid;
                MaxAcupointIndex = item.acupoints.Count - 1;
            }
        }
    }
    
    
    private Dictionary<String,UnitData> unitsDatas = new Dictionary<string, UnitData>();

    public UnitData FindUnitsData(String identity) {
        if (unitsDatas.ContainsKey(identity)) {
            return unitsDatas[identity];
        }
        
        return null;
    }

    private void LoadUnit() {
        var data  =  Resources.LoadAll<UnitData>("Config/Unit");
        foreach (var item in data) {
            unitsDatas.Add(item.identity,item);
        }
    }

    public BlueprintData blueprintData;
    private void LoadBlueprint() {
        // A single asset, initialised right after it loads, so callers see it only after Init.
        blueprintData = Resources.Load<BlueprintData>("Config/Blueprint/BlueprintData");
        blueprintData.Init();
    }


    public DailyMissionTable dailyMissionTable;
    public ActiveRewardTable activeRewardTable;
    private void LoadDailyMissionConfig()
    {
        dailyMissionTable = new DailyMissionTable();
        activeRewardTable = new ActiveRewardTable();
        // The two tables are loaded from separate CSV resources into their own new instances.
        CSVTableManager.Instance.LoadTable("Config/Table/DailyMissionTable", dailyMissionTable);
        CSVTableManager.Instance.LoadTable("Config/Table/ActiveRewardTable", activeRewardTable);
    }
}
