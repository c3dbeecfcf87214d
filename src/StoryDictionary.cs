using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一章剧情
/// StoryDatas[k] is the step with stepId k + 1; each step offers two choices, and a choice either
/// ends the story or unlocks the step named by its unLockId.
/// </summary>
[CreateAssetMenu]
public class StoryDictionary : ScriptableObject
{
    [Header("剧情Id")]
    public int StoryId;
    [Header("剧情步骤")]
    public List<StoryData> StoryDatas;

    [System.Serializable]
    public class StoryData
    {
        [Header("步骤Id(从1开始)")]
        public int stepId;
        [Header("标题")]
        public string Title;
        [Header("剧情内容")]
        public string StoryText;
        [Header("奖励元宝")]
        public int rewardNum;
        [Header("选项A")]
        public SelectBody SelA;
        [Header("选项B")]
        public SelectBody SelB;
    }

    [System.Serializable]
    public class SelectBody
    {
        [Header("按钮文字")]
        public string btnText;
        [Header("选择结果")]
        public string storyResult;
        [Header("是否结束剧情")]
        public bool storyEnd;
        [Header("解锁的步骤Id")]
        public int unLockId;
    }
}
