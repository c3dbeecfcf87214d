/// <summary>
/// One row of the scene level table: a stage of the level progression.
/// </summary>
public class SceneLevelData
{
    public int LevelID;
    public bool isBossLevel;
    /// <summary>
    /// Enemy attack and health are multiplied by 1.5 to this power.
    /// </summary>
    public double sceneLevelMulti;
    /// <summary>
    /// Identity of the SpawnData of this level.
    /// </summary>
    public string SpawnDataUid;
    /// <summary>
    /// Name of the AwardConfig dropped when the boss of this level is killed.
    /// </summary>
    public string DropUid;
    /// <summary>
    /// Money for each enemy killed.
    /// </summary>
    public double RewardMoney;

    /// <summary>
    /// Looked up on every access, so the table can be read before the spawn data is loaded.
    /// </summary>
    public SpawnData levelSpawnData
    {
        get
        {
            return MonoSinglton<GameConfigMgr>.Instance.FindSpawnData(SpawnDataUid);
        }
    }
}
