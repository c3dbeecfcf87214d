using UnityEngine;

/// <summary>
/// 场景背景的一组图片
/// Each sprite set is a child object holding one look of this background; BackgroundManager picks
/// the set by how many times the level cycle has wrapped.
/// </summary>
public class BackGround : MonoBehaviour
{
    [Header("背景图片组")]
    public GameObject[] spriteSets;

    /// <summary>
    /// Shows only the set at index; an index past the last set wraps around.
    /// </summary>
    public void SetSpriteSet(int index)
    {
        if (spriteSets == null || spriteSets.Length == 0) return;
        int setIndex = index % spriteSets.Length;
        for (int i = 0; i < spriteSets.Length; i++)
        {
            spriteSets[i].SetActive(i == setIndex);
        }
    }
}
