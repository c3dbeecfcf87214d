/*
 * Draws the current story as a tree of nodes inside a scroll view: each StoryDictionary step
 * becomes a copy of storyTemp, and a step's parents are the steps whose choice A or B unlocks it.
 * OnView pauses battle and runs InitStruct, which creates nodes, links parents in CollectAllNode,
 * places each node relative to its first parent, draws colored lines into visited steps, sizes the
 * container and scrolls to the current step. OnDisview destroys what was built and resumes battle.
 * Titles stay "????" until a step's reward key is collected or it is the current step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_StoryStruct : UIBase
{
    /// <summary>
    /// Layout data for one step; fatherSels runs parallel to fatherNodes, holding 0 when that
    /// parent's choice A unlocks this node and 1 for choice B.
    /// </summary>
    public class StoryNode
    {
        public string rewardStr;//关联的奖励id
        public int nodeID;//节点
        public RectTransform rect;//节点RectTransform
        public string nodeTitle;
        /// <summary>
        /// hasEnd and endSel mark that one of this step's choices ends the story; endSel is 0 for
        /// A, 1 for B, -1 for none.
        /// </summary>
        public bool hasEnd;
        public List<int> fatherSels = new List<int>();
        public List<StoryNode> fatherNodes = new List<StoryNode>();//关联的父节点列表, 在剧情解锁新节点, 节点之间的线段更可能会进行调整
        public int endSel = -1;
    }
    
    public Color SelAColor;
    public Color SelBColor;
    
    [Header("故事模版")]
    public GameObject storyTemp;
    
    private StoryDictionary storyDictionary;//所有故事剧情集合
    public RectTransform structMap;//挂载节点的RectTransform, scrollRect.content组件应自动挂载该组件
    public RectTransform ViewPort;
    public ScrollRect scrollRect;
    /// <summary>
    /// Keyed by stepId; the loops below index it from 1 to Count, so step ids must be exactly 1..N.
    /// </summary>
    public Dictionary<int, StoryNode> nodes;
    /// <summary>
    /// Extent of placed positions, reset to 0 in ClearStruct, so the origin always lies within the
    /// bounds.
    /// </summary>
    private float left;
    private float bottom;
    private float right;
    private float top;

    /// <summary>
    /// Children already placed under each parent id; this sets the horizontal slot of the next
    /// child, and an absent id reads as 0.
    /// </summary>
    private Dictionary<int, int> childNodesCount = new Dictionary<int, int>();
    public int GetChildNodeCount(int nodeID)
    {
        if (childNodesCount.ContainsKey(nodeID))
            return childNodesCount[nodeID];
        return 0;
    }

    public void AppendChildNodeCount(int nodeID)
    {
        if (!childNodesCount.ContainsKey(nodeID))
            childNodesCount.Add(nodeID, 1);
        else
            childNodesCount[nodeID] += 1;
    }
    
    public Vector2 SizeOffset= new Vector2(300, 150);//与屏幕边缘的安全距离
    public Vector2 CellSize = new Vector2(400, 150);//结构单元的长宽

    public Button backButton;
    public RectTransform linePanel;
    public Image lineTemp;
    public Image EndLineTemp;

    private void Back()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
    }

    void Start()
    {
        storyTemp.SetActive(false);
        lineTemp.gameObject.SetActive(false);
        EndLineTemp.gameObject.SetActive(false);
        
        backButton.onClick.AddListener(Back);
    }
    
    /// <summary>
    /// Removes every node and line from the last build and resets container size and bounds, so the
    /// next InitStruct starts empty.
    /// </summary>
    private void ClearStruct()
    {
        for (int i = 0; i < structMap.childCount; i++)
        {
            structMap.GetChild(i).gameObject.SetActive(false);
            GameObject.Destroy(structMap.GetChild(i).gameObject);
        }

        for (int i = 0; i < linePanel.childCount; i++)
        {
            linePanel.GetChild(i).gameObject.SetActive(false);
            GameObject.Destroy(linePanel.GetChild(i).gameObject);
        }
        structMap.sizeDelta = new Vector2(MonoSinglton<UIMgr>.Instance.canvasWidth, MonoSinglton<UIMgr>.Instance.canvasHeigth);
        left = 0;
        right = 0;
        top = 0;
        bottom = 0;
    }
    
    /// <summary>
    /// Picks the asset matching the player's storyId, unlike UI_Story, which takes the first one;
    /// returns null when none matches.
    /// </summary>
    private StoryDictionary LoadStoryData(int story_id)
    {
        var arr = Resources.LoadAll<StoryDictionary>("Config/Story");
        foreach (var item in arr)
        {
            if (item.StoryId == story_id)
                return item;
        }
        return null;
    }
    
    private void InitStruct()
    {
        storyDictionary = LoadStoryData(MonoSinglton<GameManager>.Instance.GetPlayerData().storyId);
        nodes = new Dictionary<int, StoryNode>();
        childNodesCount.Clear();
        Debug.Log("count = " + storyDictionary.StoryDatas.Count);
        //生成节点
        for (int i = 0; i < storyDictionary.StoryDatas.Count; i++)
        {
            var node = new StoryNode();
            node.rect = GameObject.Instantiate(storyTemp, structMap).GetComponent<RectTransform>();
            string Title = "????";
            var rewardStr = string.Format("{0}_{1}", storyDictionary.StoryId, storyDictionary.StoryDatas[i].stepId);
            
            // The real title shows once the step's reward was collected or when it is the current
            // step.
            if (MonoSinglton<GameManager>.Instance.GetPlayerData().collectStoryReward.Contains(rewardStr)
                || MonoSinglton<GameManager>.Instance.GetPlayerData().stepId == storyDictionary.StoryDatas[i].stepId)
            {
                Title = storyDictionary.StoryDatas[i].Title;
            }

            node.rect.GetComponentInChildren<Text>(true).text = Title;

            node.rewardStr = rewardStr;
            node.nodeID = storyDictionary.StoryDatas[i].stepId;
            node.rect.name = node.nodeID.ToString();
            // Every node starts at SizeOffset; nodes with a parent are moved in the layout loop,
            // so parentless nodes stay there.
            node.rect.anchoredPosition = SizeOffset;
            node.rect.gameObject.SetActive(true);
            node.nodeTitle = storyDictionary.StoryDatas[i].Title;
            if (node.nodeID == MonoSinglton<GameManager>.Instance.GetPlayerData().stepId)
            {
                Debug.Log("cur step id = " + MonoSinglton<GameManager>.Instance.GetPlayerData().stepId);
                node.rect.Find("Current").gameObject.SetActive(true);
            }
            nodes.Add(node.nodeID, node);
        }

        // Parents must be linked before layout, which reads fatherNodes.
        CollectAllNode();
        //根据节点所有的父节点进行相对摆放位置(暂采用 与第一个父节点同行-错列摆放)
        for (int i = 1; i <= nodes.Count; i++)
        {
            // A node sits CellSize.y above its first parent, shifted right by CellSize.x per
            // sibling already placed there; with CellSize (400,150), a parent at (300,150) with
            // one placed child puts the next at (700,300). Nodes are placed in id order, so a
            // parent needs a lower id than its child to be positioned first.
            if (nodes[i].fatherNodes.Count > 0)
            {
                //简易的摆放, 正常以最左边父亲节点为基础, 往右边摆放
                nodes[i].rect.anchoredPosition = nodes[i].fatherNodes[0].rect.anchoredPosition 
                                                 + new Vector2(GetChildNodeCount(nodes[i].fatherNodes[0].nodeID) * CellSize.x, CellSize.y);
                
                //根据节点最高最低, 左右最远位置决定结构容器大小
                if (nodes[i].rect.anchoredPosition.x < left)
                    left = nodes[i].rect.anchoredPosition.x;
                if (nodes[i].rect.anchoredPosition.y < bottom)
                    bottom = nodes[i].rect.anchoredPosition.y;
                if (nodes[i].rect.anchoredPosition.x > right)
                    right = nodes[i].rect.anchoredPosition.x;
                if (nodes[i].rect.anchoredPosition.y > top)
                    top = nodes[i].rect.anchoredPosition.y;
                    
                // Counted after placing, so the first child gets offset 0.
                AppendChildNodeCount(nodes[i].fatherNodes[0].nodeID);
            }
        }

        //根据行好节点间的关系, 绘制线段
        for (int i = 1; i <= nodes.Count; i++)
        {

            // Lines go only into steps whose reward was collected, so unvisited branches show no
            // connectors.
            if (MonoSinglton<GameManager>.Instance.GetPlayerData().collectStoryReward.Contains(nodes[i].rewardStr))
            {
                int index = 0;
                int dy = 0;
                // With several parents the first line shifts by -10 and the rest by +10 across
                // their direction, keeping overlapping lines apart.
                if (nodes[i].fatherNodes.Count > 1)
                {
                    dy = 10;
                }
                foreach (var fatherNode in nodes[i].fatherNodes)
                {
                    DrawLine(fatherNode.rect.anchoredPosition, nodes[i].rect.anchoredPosition,
                        nodes[i].fatherSels[index] == 0 ? SelAColor : SelBColor, index == 0 ? -dy : dy);
                    index++;
                }

                // An ending marker is drawn unless the title already contains "结局".
                if (nodes[i].hasEnd && !nodes[i].nodeTitle.Contains("结局"))
                {
                    DrawEndLine(nodes[i].rect.anchoredPosition, nodes[i].endSel == 0 ? SelAColor : SelBColor);
                }
            }
        }
        //调整结构容器的大小
        structMap.sizeDelta = new Vector2(right - left, top - bottom) + SizeOffset;

        //聚焦到当前节点
        var current = nodes[MonoSinglton<GameManager>.Instance.GetPlayerData().stepId];
        // Scrolls by dividing the current node's position by the container size, with x shifted by
        // 100 first: a node at (700,300) in a 1000×450 container gives (0.8, 0.67). stepId must be
        // a key of nodes.
        scrollRect.normalizedPosition = new Vector2(
            (current.rect.anchoredPosition.x + 100) / structMap.sizeDelta.x,
            current.rect.anchoredPosition.y / structMap.sizeDelta.y);
        // Lines live under linePanel, so it is aligned and sized to match the container.
        linePanel.position = structMap.position;
        linePanel.sizeDelta = structMap.sizeDelta;
    }
    
    // 采集节点
    private void CollectAllNode()
    {
        //建立起剧情节点的父子关系
        for (int i = 1; i <= storyDictionary.StoryDatas.Count; i++)
        {
            // Every step is scanned for a choice whose unLockId equals this node; each match adds
            // that step as a parent with 0 for A or 1 for B, so a step whose A and B unlock the
            // same node is added twice.
            var curNode = nodes[i];
            for (int j = 0; j < storyDictionary.StoryDatas.Count; j++)
            {
                var other = storyDictionary.StoryDatas[j];
                //如果节点的解锁id是当下节点的id, 即 节点父子关系建立
                if (other.SelA.unLockId == curNode.nodeID)
                {
                    curNode.fatherSels.Add(0);
                    curNode.fatherNodes.Add(nodes[other.stepId]);
                }
                if (other.SelB.unLockId == curNode.nodeID)
                {
                    curNode.fatherSels.Add(1);
                    curNode.fatherNodes.Add(nodes[other.stepId]);
                }
            }

            // Node i reads entry i-1; A is checked first, so when both choices end the story
            // endSel is 0.
            var data = storyDictionary.StoryDatas[i - 1];
            if (data.SelA.storyEnd)
            {
                curNode.hasEnd = true;
                curNode.endSel = 0;
            }
            else if (data.SelB.storyEnd)
            {
                curNode.hasEnd = true;
                curNode.endSel = 1;
            }
        }
    }

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        InitStruct();
    }
    public override void OnDisview()
    {
        base.OnDisview();
        ClearStruct();
        MonoSinglton<GameManager>.Instance.ResumeBattle();
    }

    /// <summary>
    /// Keeps the line layer over the scrolled container each frame, since lines are children of
    /// linePanel, not structMap.
    /// </summary>
    void LateUpdate()
    {
        linePanel.position = structMap.position;
        linePanel.sizeDelta = structMap.sizeDelta;
    }

    void Update()
    {
        
    }

    /// <summary>
    /// The line's right axis points from end to start, it is centered at the midpoint, pushed by
    /// offset along its up axis, and its width set to the distance: (0,0) to (400,150) gives width
    /// about 427 centered at (200,75).
    /// </summary>
    public void DrawLine(Vector2 sPoint, Vector2 ePoint, Color color, float offset)
    {
        var line = GameObject.Instantiate(lineTemp.gameObject, linePanel).GetComponent<Image>();
        line.color = color;
        line.gameObject.SetActive(true);
        line.transform.right = (sPoint - ePoint).normalized;
        line.rectTransform.anchoredPosition = 0.5f * (sPoint + ePoint);
        line.rectTransform.anchoredPosition3D += line.transform.up * offset;
        line.rectTransform.sizeDelta = new Vector2(Vector2.Distance(sPoint, ePoint), line.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// Shape and size come from EndLineTemp; only color and position are set.
    /// </summary>
    public void DrawEndLine(Vector2 point, Color color)
    {
        var line = GameObject.Instantiate(EndLineTemp.gameObject, linePanel).GetComponent<Image>();
        line.color = color;
        line.rectTransform.anchoredPosition = point;
        line.gameObject.SetActive(true);
    }

}
