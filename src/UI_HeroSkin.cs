/*
 * Runs a hero skin selection screen. A paged strip shows one preview per configured skin, and a
 * larger preview with a name, a description and an ad-unlock tip shows the skin at curHeroIndex.
 * Awake reads the saved skin index, builds the large preview and the strip, then sets the button
 * state. Each page change updates curHeroIndex, the button state and the large preview. Selecting
 * a skin saves its index and asks the pack UI and the battle manager to reload the hero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HeroSkin : UIBase
{
    public RectTransform skinContent;
    public RectTransform curHeroTransform;
    public GameObject SkinItemTemplate;
    public PageView PageView;
    public Button BtnSel;
    public GameObject HasSelect;

    public Text heroName;
    public Text heroDesc;
    public Text ADTips;

    /// <summary>
    /// This is the skin being viewed, which can differ from the saved one. SetUpMainHero reads it,
    /// so it must be set before that call.
    /// </summary>
    int curHeroIndex;

    private void Awake ()
    {
        curHeroIndex = MonoSinglton<GameManager>.Instance.GetAdditionData().curHeroSkinIndex;

        SetUpMainHero();
        SetUpGroup();
        RefreshHeroState (curHeroIndex);
    }

    private void SetUpGroup()
    {
        // Each page is a third of the canvas width, so a 1080-wide canvas gives 360-unit items.
        // The same width goes to PageView.SetUp.
        float itemWidth = MonoSinglton<UIMgr>.Instance.canvasWidth / 3f;

        foreach (var item in MonoSinglton<GameConfigMgr>.Instance.gameConfig.HeroSkinData.HeroInfos)
        {
            GameObject itemInstance = Instantiate(SkinItemTemplate, skinContent);
            SetUpHero(item.HeroObject, itemInstance.transform.Find("HeroTrans"));
            itemInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(itemWidth, itemInstance.GetComponent<RectTransform>().rect.height);
        }

        PageView.SetUp(itemWidth);
        PageView.AutoIndex = curHeroIndex;
        PageView.pageToAutoIndex();

        PageView.OnPageChanged = i =>
        {
            curHeroIndex = i;
            RefreshHeroState(i);
            SetUpMainHero();
        };
    }

    private void RefreshHeroState (int index)
    {
        // This runs on every page change, so old select handlers are cleared here or they would
        // stack.
        BtnSel.onClick.RemoveAllListeners();
        // There are three states: the saved skin shows the label with no button, an unlocked skin
        // shows the select button, and a locked skin shows watched over required ads, such as 2/5.
        if (index == MonoSinglton<GameManager>.Instance.GetAdditionData().curHeroSkinIndex)
        {

            HasSelect.SetActive(true);
            HasSelect.GetComponentInChildren<Text>().text = "已选择";
            BtnSel.gameObject.SetActive(false);
        }
        else
        {
            var heroInfo = MonoSinglton<GameConfigMgr>.Instance.gameConfig.HeroSkinData.HeroInfos[index];
            if (MonoSinglton<GameManager>.Instance.GetAdditionData().watchAdCount >= heroInfo.unLockAdCount)
            {
                HasSelect.SetActive(false);
                BtnSel.gameObject.SetActive(true);
                BtnSel.onClick.AddListener(() =>
                {
                    MonoSinglton<GameManager>.Instance.GetAdditionData().curHeroSkinIndex = index;
                    MonoSinglton<GameManager>.Instance.Save();
                    // The index was just saved, so this call takes the equality branch and swaps
                    // the button for the label.
                    RefreshHeroState(index);
                    MonoSinglton<UIMgr>.Instance.FindUI<UI_Pack>("UI_Pack").SetUpHeroSkin();
                    MonoSinglton<BattleManager>.Instance.ReloadHeroModel();
                });

            }
            else
            {
                HasSelect.SetActive(true);
                HasSelect.GetComponentInChildren<Text>().text = $"{MonoSinglton<GameManager>.Instance.GetAdditionData().watchAdCount}/{heroInfo.unLockAdCount}";
                BtnSel.gameObject.SetActive(false);
            }
        }
    }

    private void SetUpHero (GameObject model, Transform parent)
    {
        if (parent.childCount > 0)
        {
            // Unity's Destroy is deferred to the end of the frame, so childCount stays fixed while
            // this loop runs.
            for (int i = 0; i < parent.childCount; i++)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
        }
        var instance = Instantiate(model, parent);
        foreach (var item in instance.GetComponentsInChildren<Transform>())
        {
            // Every child transform goes on layer 5, Unity's built-in UI layer.
            item.gameObject.layer = 5;
        }
    }

    private void SetUpMainHero ()
    {
        HeroSkinData.HeroInfo info = MonoSinglton<GameConfigMgr>.Instance.gameConfig.HeroSkinData.HeroInfos[curHeroIndex];

        if (curHeroTransform.childCount > 0)
        {
            for (int i = 0; i < curHeroTransform.childCount; i++)
            {
                Destroy(curHeroTransform.GetChild(i).gameObject);
            }
        }

          foreach (var item in Instantiate(info.HeroObject, curHeroTransform).GetComponentsInChildren<Transform>())
        {
            item.gameObject.layer = 5;
        }

        heroName.text = info.heroName;

        // A skin with fewer watched ads than unLockAdCount shows the unlock tip, and any other
        // skin hides it. A null description shows as empty in both cases.
        if (MonoSinglton<GameManager>.Instance.GetAdditionData().watchAdCount < info.unLockAdCount)
        {
            heroDesc.text = info.heroDesc??"";
            ADTips.gameObject.SetActive(true);
            ADTips.text =$"观看{info.unLockAdCount}次广告解锁";
            return;
        }
        
        heroDesc.text = info.heroDesc??"";
        ADTips.gameObject.SetActive(false);

    }


    public override void OnView ()
    {
        base.OnView();


        RefreshHeroState(curHeroIndex);

        // The unlock flag is cleared and saved once, and then the strip jumps to unlockSkinIndex.
        if (MonoSinglton<GameManager>.Instance.GetAdditionData().showSkinRed)
        {
            MonoSinglton<GameManager>.Instance.GetAdditionData().showSkinRed = false;
            MonoSinglton<GameManager>.Instance.Save();
            curHeroIndex = MonoSinglton<GameManager>.Instance.GetAdditionData().unlockSkinIndex ;
            PageView.AutoIndex = curHeroIndex;
            PageView.pageToAutoIndex();

            PageView.OnPageChanged = i =>
            {
                curHeroIndex = i;
                RefreshHeroState(i);
                SetUpMainHero();
            };
        }
    }
    public void OnBack ()
    {
        OnDisview();
    }

    void Update ()
    {

    }
}
