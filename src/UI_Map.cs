/*
 * Shows the chapter map: a role marker stands on one of the map positions and the scroll view
 * follows it. When opened through OnView the map is passive, with the buttons off and the title
 * hidden. ShowTitle(true) then places the marker on the map of the current level and makes the map
 * browsable. Each position button opens its chapter's comic once that chapter's index is at most
 * curMapIndex. Move2MapPos and DelayClose run on timers, and the marker tweens are set to run
 * independent of Unity's time scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class UI_Map : UIBase
{
    public ScrollRect scrollRect;
    public RectTransform content;
    public RectTransform refPos;
    public RectTransform[] mapPosList=new RectTransform[4];
    public RectTransform mapRole;
    public Vector2 mapRoleOffset;

    public GameObject mapTitle;
    public Button backButton;
    public float yValue;
    public int curMapIndex;


    private void Awake()
    {
        // Scaling runs once in Awake, before Start and before any positioning, so every later move
        // uses the scaled layout.
        Resize();
    }
    private void Start()
    {
        backButton.onClick.AddListener(Back);
        int i = 0;
        foreach (var mapPos in mapPosList)
        {
            // A copy of the loop counter is captured, so each listener keeps its own index instead
            // of the counter's final value.
            var index = i;
            mapPos.GetComponent<Button>().onClick.AddListener(() => { OpenCaricature(index); });
            i += 1;
        }
    }
    public void OpenCaricature(int index)
    {
        // Only chapters up to curMapIndex are unlocked. An unlocked chapter also needs a non-null
        // entry in CaricatureParts; otherwise a not-yet-finished popup is shown.
        if (index <= curMapIndex)
        {
            if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.CaricatureParts.Count > index
                && MonoSinglton<GameConfigMgr>.Instance.gameConfig.CaricatureParts[index] != null)
            {
                var cari = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Caricature>("UI_Caricature");
                cari.SetCaricature(index);
                return;
            }
            else
            {
                Utils.ShowSignPopups2("该章节剧情还未完工");
            }

            return;
        }
        else
        {
            Utils.ShowSignPopups2("还未解锁剧情");
        }
    }
    void Back()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
    }
    void Resize()
    {
        // The layout is authored for a 750-wide canvas. At 1080 wide the rate is 1.44, so the
        // marker and every position grow by 1.44 and each position's x moves outward by the same
        // factor, while y stays as authored.
        float rate = (float)MonoSinglton<UIMgr>.Instance.canvasWidth / 750;
        mapRole.localScale = rate * mapRole.localScale;
        foreach (var pos in mapPosList)
        {
            Vector3 localScale = pos.localScale;
            pos.localScale = rate * localScale;
            Vector2 localPosition = pos.anchoredPosition;
            localPosition.x = rate * localPosition.x;
            pos.anchoredPosition = localPosition;
        }
    }
    public void ShowTitle(bool show)
    {
        if (show)
        {
            // Only showing moves the marker; hiding leaves it where it is.
            SetCurMapPos(Level2MapIndex(MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().LevelID));
        }
        mapTitle.SetActive(show);
        backButton.gameObject.SetActive(show);
        scrollRect.enabled = show;
        foreach (var mapPos in mapPosList)
        {
            mapPos.GetComponent<Button>().interactable = true;
        }
    }
    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        ShowTitle(false);
        // The panel is drawn above its siblings, and the position buttons stay non-interactive
        // until ShowTitle turns them back on.
        transform.SetAsLastSibling();
        foreach (var mapPos in mapPosList)
        {
            mapPos.GetComponent<Button>().interactable = false; ;
        }
    }

    public override void OnDisview()
    {
        base.OnDisview();
        scrollRect.verticalNormalizedPosition = 0;
    }
    public void SetCurMapPos(int mapIndex)
    {
        curMapIndex = mapIndex;
        // The marker takes the target's world position first; the offset is then added in anchored
        // units.
        mapRole.transform.position = mapPosList[mapIndex].transform.position;
        mapRole.anchoredPosition += mapRoleOffset;
        RoleShake();
        // For the scroll, the first map shows the bottom and the last two maps show the top. Any
        // other map uses (y + height) / content height, clamped to 0..1: for example, y 400,
        // height 200 and content 2000 give 0.3.
        if (mapIndex == 0)
        {
            scrollRect.verticalNormalizedPosition = 0;
        }
        else if (mapIndex >= mapPosList.Length-2)
        {
            scrollRect.verticalNormalizedPosition = 1;
        }
        else
        {
            var ratio = mapPosList[mapIndex].anchoredPosition.y + mapPosList[mapIndex].sizeDelta.y;
            ratio /= content.sizeDelta.y;
            scrollRect.verticalNormalizedPosition = Mathf.Clamp01(ratio);
        }
    }
    public void Move2MapPos(int dstMapIndex, float delay = 1)
    {
        // After the delay, the bobbing tween is killed, the marker slides over 2 seconds to the
        // target plus the offset, and it starts bobbing there. curMapIndex is not changed here.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(delay, () => {
            mapRole.DOKill();
            mapRole.DOAnchorPos(mapPosList[dstMapIndex].anchoredPosition+mapRoleOffset, 2f).SetUpdate(true).OnComplete(() => {
                RoleShake();
            });
        },true);
    }

    public void DelayClose(float delay)
    {
        MonoSinglton<TimerManager>.Instance.ApplyTimer(delay, () => {
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").RefreshButtonUnlock();
        }, true);
    }

    void RoleShake()
    {
        // Any running tween is killed first, so the bobbing starts from the current spot. The
        // marker moves 30 units down and back every second without end.
        mapRole.DOKill();
        var t = mapRole.DOAnchorPos(new Vector2(mapRole.anchoredPosition.x,mapRole.anchoredPosition.y-30),1f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
    }

    public int Level2MapIndex(int level_id)
    {
        // Each map covers fifty levels and the index wraps around the list. With four maps, levels
        // 1–50 give 0, levels 51–100 give 1, and level 201 gives 0 again.
        return ((level_id - 1) / 50) % mapPosList.Length;
    }
}
