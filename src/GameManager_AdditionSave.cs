/*
 * Defines the second JSON save record, additionData.json, holding equipment lists, acupoints,
 * school, challenge, training and skin progress; GameManager.Save writes it alongside the player
 * record. GetDefault builds a new game's state: one empty school mission, one save entry per
 * configured disciple with only the first selectable, four "Null" equipment slots, equipment
 * sorting and 5 materials.
 */
using System.Collections.Generic;

public partial class GameManager
{
    public class AdditionSaveData : SaveJsonData
    {
        /// <summary>
        /// Kept so older files still deserialize; GainEquipment and RemoveEquipment work on the new
        /// lists below.
        /// </summary>
        [System.Obsolete]
        public List<string> usedEquipments = new List<string>(); //已装备的装备--此类已重构
        [System.Obsolete]
        public List<string> shortageEquipments = new List<string>(); //仓库的装备--此类已重构

        public List<string> newUsedEquipments = new List<string>(); //已装备的装备
        public List<string> newShortageEquipments = new List<string>(); //仓库的装备

        public List<PlayerAcupoint> playerAcupoints = new List<PlayerAcupoint>();

        public SchoolSavaData schoolData;

        /// <summary>
        /// Win count per challenge map, indexed by map; empty by default, so an entry must exist
        /// before ChallengeLevelUp touches that index.
        /// </summary>
        public List<int> challengeResult = new List<int>();

        public int watchAdCount = 0;

        /// <summary>
        /// Binary DateTime string of the current training start.
        /// </summary>
        public string gainAcuPowerTime = "0";

        public SortType SortType;

        public List<string> treasureFreeEquip = new List<string>();

        public List<string> conditionGuideState = new List<string>(); //条件引导是否完成

        public List<string> blueprints = new List<string>(); //图纸列表

        public int equipMat = 0; //装备材料

        public double acuPower; //练功获取的金钱

        public int gainAcuPowerCount = 0;
        public bool inGainAcuPower = false; //练功中

        public int gainAcuFasterCount = 0; //在时间缩短了多少

        public int curHeroSkinIndex = 0; //当前英雄皮肤

        public int unlockSkinIndex = 0; //当前解锁的皮肤

        public bool showSkinRed = false;

        public bool hasUnLockDestroy = false;
        public bool inChallengeSwap = false;//掌门大弟子挑战中

        public string challengeSwapTime = "0";//挑战开始时间

        public int challengeSwapDuration = 0;// 剩余时间

        public override string GetFileName
        {
            get
            {
                return "additionData.json";
            }
        }

        public override T GetDefault<T>()
        {
            AdditionSaveData saveData = new AdditionSaveData();
            //初始存档门派
            saveData.schoolData = new SchoolSavaData();
            saveData.schoolData.eachMissionInfo = new List<MissionSavaData>();
            saveData.schoolData.cutdownBeginTime = "0";
            saveData.schoolData.totalExp = 0;
            saveData.schoolData.isFirstEnterSchool = true;
            MissionSavaData missionData = new MissionSavaData();
            missionData.missionIndex = 0;
            missionData.missionState = 0;
            missionData.isTask = false;
            missionData.missionBeginTime = "0";
            missionData.discipleIndexList = new List<int>();
            saveData.schoolData.eachMissionInfo.Add(missionData);

            //初始存档弟子
            saveData.schoolData.discipleSavaData =
                new DiscipleSavaData[MonoSinglton<SchoolManager>.Instance.data.disciple.Length];
            // The array is sized from SchoolManager's disciple data, so that manager must have its
            // data before a default is built.
            for (int i = 0; i < saveData.schoolData.discipleSavaData.Length; i++)
            {
                saveData.schoolData.discipleSavaData[i] = new DiscipleSavaData();
                if (i == 0)
                {
                    saveData.schoolData.discipleSavaData[i].state = (int)DiscipleState.CANCHOOSE;
                }
                else
                {
                    saveData.schoolData.discipleSavaData[i].state = (int)DiscipleState.NULL;
                }
                saveData.schoolData.discipleSavaData[i].level = 1;
                saveData.schoolData.discipleSavaData[i].exp = 0;
            }

            saveData.SortType = SortType.SortByEquip;

            //初始背包共4格
            for (int i = 0; i < 4; i++)
            {
                // These placeholders count toward GainEquipment's total of ten.
                saveData.newUsedEquipments.Add("Null");
            }

            saveData.equipMat = 5; //初始5打造材料

            return saveData as T;
        }

    }
}
