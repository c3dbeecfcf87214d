/*
 * Draws a level progress bar as a row of icons under a mask, 100 units apart. The current level is
 * enlarged and every fifth level uses a boss icon. InitLevels builds ten icons starting up to five
 * levels before the current one. LeftScroll and RightScoll move CurrentLevel by one and tween
 * every icon by 100 units. isScrolling blocks further scrolls until a timer calls onScrollEnd,
 * which after a left scroll adds an icon on the right and drops the leftmost once it is far enough
 * behind.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelBar : MonoBehaviour
{
    public float ScrollTime = 1f;
    public RectTransform maskTransform;
    public GameObject LevelItemTemp;
    public float Space = 100f;

    /// <summary>
    /// This is set when a scroll starts and cleared only by the timer, ScrollTime plus 0.1 seconds
    /// later, so each tween ends before another scroll is accepted.
    /// </summary>
    bool isScrolling = false;
    public List<LevelItem> LevelItems = new List<LevelItem>();
    public int CurrentLevel;

    private void Start ()
    {
        InitLevels();
    }

    public void LeftScroll ()
    {

        if (isScrolling)
        {
            return;
        }

        // CurrentLevel has no upper bound here. Each icon keeps its LevelID and is only redrawn
        // against the new current level.
        CurrentLevel += 1;
        isScrolling = true;
        MonoSinglton<TimerManager>.Instance.ApplyTimer(ScrollTime + 0.1f, () => { onScrollEnd(true); });
        foreach (var item in LevelItems)
        {
            item.MoveLeft(ScrollTime);
            item.SetLevel(item.LevelID, CurrentLevel);
        }
    }

    public void RightScoll ()
    {
        if (isScrolling)
        {
            return;
        }

        // Level 1 is the floor, so scrolling right stops there.
        if (CurrentLevel <= 1)
        {
            return;
        }

        CurrentLevel -= 1;
        isScrolling = true;
        MonoSinglton<TimerManager>.Instance.ApplyTimer(ScrollTime + 0.1f, () => { onScrollEnd(false); });
        foreach (var item in LevelItems)
        {
            item.MoveRight(ScrollTime);
            item.SetLevel(item.LevelID, CurrentLevel);
        }
    }

    void onScrollEnd (bool left)
    {
        isScrolling = false;
        if (left)
        {
            // Only a left scroll extends the row. The new icon takes the next LevelID and sits 100
            // units right of the last icon.
            LevelItem lastItem = LevelItems[LevelItems.Count - 1];
            var newInstance = CreateLevelItem();
            newInstance.lvIconImage.transform.SetParent(maskTransform);
            newInstance.lvIconImage.rectTransform.localScale = Vector3.one;
            newInstance.lvIconImage.rectTransform.anchoredPosition3D = lastItem.lvIconImage.rectTransform.anchoredPosition3D + new Vector3(100f, 0, 0);
            newInstance.lvIconImage.gameObject.SetActive(true);
            newInstance.SetLevel(lastItem.LevelID + 1, CurrentLevel);
            LevelItems.Add(newInstance);

            LevelItem firstItem = LevelItems[0];
            // Dropping icons keeps the row bounded. With CurrentLevel 12, a first icon for level 7
            // or lower is destroyed, and at most one icon goes per scroll.
            if (firstItem.LevelID <= CurrentLevel - 5)
            {
                LevelItems.RemoveAt(0);
                Destroy(firstItem.lvIconImage.gameObject);
            }
        }
    }

    public void InitLevels ()
    {
        int maxLevel = MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().LevelID;
        CurrentLevel = maxLevel;
        int startLevel = maxLevel;
        Vector3 initStartPos = new Vector3(-100f, 0, 0);
        // The start position puts the current level at x = 0. For maxLevel 8, startLevel is 3 and
        // the first icon sits at -500, so level 8 lands at 0. For maxLevel 3, the row starts at
        // -200, and for level 1 it starts at 0.
        if (maxLevel <= 1)
        {
            initStartPos = new Vector3(0, 0, 0);
        }
        else if (maxLevel > 5)
        {
            startLevel = maxLevel - 5;
            initStartPos = new Vector3(-100 * (maxLevel - startLevel), 0, 0);
        }
        else
        {
            startLevel = 1;
            initStartPos = new Vector3(-100 * (maxLevel - startLevel), 0, 0);
        }

        // Ten icons are built, for startLevel through startLevel + 9.
        for (int i = startLevel; i < startLevel + 10; i++)
        {
            var newInstance = CreateLevelItem();
            newInstance.lvIconImage.transform.SetParent(maskTransform);
            newInstance.lvIconImage.rectTransform.localScale = Vector3.one;
            newInstance.lvIconImage.rectTransform.anchoredPosition3D = initStartPos + new Vector3((i - startLevel) * 100, 0, 0);
            newInstance.lvIconImage.gameObject.SetActive(true);
            newInstance.SetLevel(i, CurrentLevel);
            LevelItems.Add(newInstance);

        }
    }

    public void RefreshLevelInfo ()
    {
        foreach (var item in LevelItems)
        {
            item.SetLevel(item.LevelID, CurrentLevel);
        }
    }

    private LevelItem CreateLevelItem ()
    {
        // The prefab copy has no parent yet, so callers reparent it under the mask and reset its
        // scale.
        LevelItem levelItem = new LevelItem();
        GameObject itemInstance = GameObject.Instantiate(LevelItemTemp);
        levelItem.lvIconImage = itemInstance.GetComponent<Image>();
        levelItem.lvText = itemInstance.GetComponentInChildren<Text>();
        levelItem.challengeBossButton = itemInstance.GetComponentInChildren<Button>();
        return levelItem;
    }

    public LevelItem GetBossLevelItem ()
    {

        // Returns the first icon whose boss button is active, or null when there is none.
        foreach (var item in LevelItems)
        {
            if (item.challengeBossButton.gameObject.activeSelf)
            {
                return item;
            }
        }
        return null;

    }


    // Update is called once per frame
    void Update ()
    {
        // The G and H keys trigger a left or right scroll.
        if (Input.GetKeyDown(KeyCode.G))
        {
            LeftScroll();
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            RightScoll();
        }
    }

    public class LevelItem
    {
        public Image lvIconImage;
        public Text lvText;
        public Button challengeBossButton;
        public int LevelID;
        private bool buttonActive = false;

        //设置等级
        public void SetLevel (int level, int curLevel)
        {
            lvIconImage.name = level.ToString();
            //更新等级id
            LevelID = level;

            // Every multiple of 5 is a boss level. Its button shows only when that level is the
            // player's failedBossLevel and the current level is just before it, for example failed
            // boss 10 with current level 9.
            if (level % 5 == 0)
            {
                lvIconImage.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.BossLevelSprite;
                lvText.gameObject.SetActive(false);
                if (LevelID == MonoSinglton<GameManager>.Instance.GetPlayerData().failedBossLevel)
                {
                    if (curLevel == LevelID - 1)
                    {
                        buttonActive = true;
                        // The button appears after half a second and reads buttonActive at that
                        // time, so a later SetLevel that clears the flag keeps it hidden.
                        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
                        {
                            challengeBossButton.gameObject.SetActive(buttonActive);
                        });


                    }
                    else
                    {
                        buttonActive = false;
                        challengeBossButton.gameObject.SetActive(buttonActive);
                    }
                }
                else
                {
                    buttonActive = false;
                    challengeBossButton.gameObject.SetActive(buttonActive);

                }

                // SetLevel runs on every scroll and refresh, so the listener is replaced rather
                // than added.
                challengeBossButton.onClick.RemoveAllListeners();
                challengeBossButton.onClick.AddListener(onChallengeBoss);
            }
            else
            {
                lvIconImage.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.NormalLevelSprite;
                lvText.gameObject.SetActive(true);
                challengeBossButton.gameObject.SetActive(false);

            }
          
            // A visible boss button starts the boss-button guide, except at level 20.
            if (challengeBossButton.gameObject.activeSelf && LevelID != 20)
            {
               
                MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.BossButtonGuide);
            }
         
      
            try
            {
                // The current level's icon scales to 1.08 over 0.1 s, and other icons return to 1
                // only when they are not already there. SetUpdate(true) runs these tweens on
                // unscaled time.
                if (level == curLevel)
                {

                    lvIconImage.transform.DOScale(new Vector3(1.08f, 1.08f, 1.08f), 0.1f).SetUpdate(true);
                }
                else if (lvIconImage.rectTransform.localScale != Vector3.one)
                {

                    lvIconImage.transform.DOScale(Vector3.one, 0.1f).SetUpdate(true);
                }


            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
            }


            lvText.text = $"{level}";
        }

        void onChallengeBoss ()
        {
            // The click is ignored while the player is dead or outside a group battle. Otherwise
            // it sets the boss challenge, and the button is hidden when canChallengeBoss returns
            // true for this level.
            if (MonoSinglton<BattleManager>.Instance.playerCtl.Status.isDead)
            {
                return;
            }
            if (!MonoSinglton<BattleManager>.Instance.isUnderGroupBattle)
            {
                return;
            }
            MonoSinglton<GameManager>.Instance.SetChallengeBoss();
            challengeBossButton.gameObject.SetActive(!MonoSinglton<GameManager>.Instance.canChallengeBoss(LevelID));
            MonoSinglton<BattleManager>.Instance.SetImmChallengeBoss();
        }


        //向左移动图标
        public void MoveLeft (float time)
        {

            Vector2 newVec = new Vector2(lvIconImage.rectTransform.anchoredPosition.x - 100f, lvIconImage.rectTransform.anchoredPosition.y);
            lvIconImage.rectTransform.DOAnchorPos(newVec, time).SetUpdate(true);

        }

        //向右移动
        public void MoveRight (float time)
        {

            Vector2 newVec = new Vector2(lvIconImage.rectTransform.anchoredPosition.x + 100f, lvIconImage.rectTransform.anchoredPosition.y);
            // When each icon's tween ends, the main UI's level bar redraws all of its icons.
            lvIconImage.rectTransform.DOAnchorPos(newVec, time).SetUpdate(true).OnComplete(() =>
            {
                MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").uiLevelBar.RefreshLevelInfo();

            }); ;

        }
    }

}
