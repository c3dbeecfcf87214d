/*
 * Picks which background to show from the current level and activates only that one. The normal
 * mode walks through the Backgrounds array in blocks of ChangeLevelCount levels. Each background's
 * BackGround components also get a sprite-set number, so a background can come back with different
 * art. Challenge mode maps its level straight to an array slot. Both modes hide every background
 * before showing the chosen one and move it to the player's z depth. Start applies the normal-mode
 * choice from the saved player data.
 */
using UnityEngine;

public class BackgroundManager : MonoSinglton<BackgroundManager>
{
    public Transform[] Backgrounds;
    /// <summary>
    /// Starts at -1, which matches no array slot, so the first check always activates a background.
    /// </summary>
    public int curBackground = -1;
    /// <summary>
    /// Number of consecutive scene levels that share one background.
    /// </summary>
    public int ChangeLevelCount = 50;
    public int ChallengeChangeLevelCount = 5;

    void Start()
    {
        SetNormalBg();
    }

    public void CheckNomalChangeBg(int SceneLevel)
    {
        Debug.Log("Check Change Normal Bg at = "+ SceneLevel);
        // Levels are 1-based, so level 1 maps to block 0. The block number wraps at twice the
        // array length. With 3 backgrounds: level 151 gives 150/50 = 3, and 3 % 6 = 3. Level 301
        // gives 6 % 6 = 0, so the cycle restarts.
        int padIndex = (SceneLevel - 1) / ChangeLevelCount % (Backgrounds.Length *2);
        // Slot in the array. padIndex / Length below is 0 on the first pass and 1 on the second,
        // so padIndex 3 shows slot 0 with sprite set 1.
        int index = padIndex % Backgrounds.Length;

        if (curBackground != index)
        {
            HideAllBackgroud();
            curBackground = index;
            Vector3 bgPos = Backgrounds[curBackground].transform.position;
            // Only z is moved, to the player's world depth, so the background's x and y set in the
            // scene are kept.
            bgPos.z = BattleManager.Instance.playerCtl.transform.position.z;
            Backgrounds[curBackground].transform.position = bgPos;
            Backgrounds[curBackground].gameObject.SetActive(true);
            var bg = Backgrounds[curBackground].GetComponents<BackGround>();
            foreach (var sb in bg)
            {
                sb.SetSpriteSet(padIndex / Backgrounds.Length);
            }
        }
    }

    public void CheckChangeChallengeBg(int ChallengeLevel)
    {
        Debug.Log("Check Change Chanllenge Bg at = " + ChallengeLevel);
        // No level blocks here: challenge level 4 with 3 backgrounds shows slot 1. It always uses
        // sprite set 0.
        int index = ChallengeLevel % Backgrounds.Length;
        if (curBackground != index)
        {
            HideAllBackgroud();
            curBackground = index;
            // Unlike normal mode, this resets the local x and y to 0 and copies the player's local
            // z.
            Backgrounds[curBackground].transform.localPosition = new Vector3(0, 0, BattleManager.Instance.playerCtl.transform.localPosition.z);
            Backgrounds[curBackground].gameObject.SetActive(true);
            var bg = Backgrounds[curBackground].GetComponents<BackGround>();
            foreach (var sb in bg)
            {
                sb.SetSpriteSet(0);
            }
        }

    }

    public void SetNormalBg()
    {
        CheckNomalChangeBg(MonoSinglton<GameManager>.Instance.GetPlayerData().currentSceneLevel);
       
    }

   

    void HideAllBackgroud()
    {
        foreach (var bg in Backgrounds)
        {
            bg.gameObject.SetActive(false);
        }
    }
}
