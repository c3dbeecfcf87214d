/*
 * Defines an asset type, created from the editor's Create menu, that describes one reward box. It
 * holds the box's identity, display text and icon, how it is obtained, its cost and reward
 * amounts, its timing and daily view limit, and a sound name.
 */
using UnityEngine;
[CreateAssetMenu]
public class TreasureData : ScriptableObject
{
    [Header("宝箱Id")]
    public int boxId;

    [Header("宝箱Title")]
    public string title;

    [Header("宝箱描述")]
    public string desc;

    [Header("宝箱链接")]
    public Sprite iconPath;

    [Header("宝箱模式")]
    public AwardType awardMethod;

    [Header("花费数量")]
    public int costCount;
    
    [Header("奖励数量")]
    public int awardCount;

    [Header("间隔时间")]
    public float intervalTime;

    [Header("单日可看次数")]
    public int adCount;

    [Header("是不是元宝广告")]
    public bool earnGem;

    [Header("音效名称")]
    public string soundName;
    /// <summary>
    /// Unity stores these enum values as integers, from 0 in declaration order, so reordering them
    /// changes what existing assets mean.
    /// </summary>
    public enum AwardType
    {
        WATCHAD = 0,
        COSTGEM,
        WATCHTHENCOST,
        FreeTHENWatch
    }
}
