/*
 * Holds an inspector-edited array of selectable hero models, each with the number of ads needed to
 * unlock it, a name and a description.
 */
using UnityEngine;

[CreateAssetMenu]
public class HeroSkinData : ScriptableObject
{
    [Header("人物模型配置")]
    public HeroInfo[] HeroInfos;
    [System.Serializable]
    public class HeroInfo
    {
        [Header("人物模型")]
        public GameObject HeroObject;
        [Header("解锁该模型的广告次数")]
        public int unLockAdCount;
        [Header("人物名称")]
        public string heroName;
        [Header("人物简介")]
        public string heroDesc;
    }
}
