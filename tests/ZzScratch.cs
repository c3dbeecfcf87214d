using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
public class ZzScratch
{
    [Fact]
    public void Probe()
    {
        var log = new List<string>();
        EngineHost.Reset();
        string save = "/tmp/res/probesave3"; if (Directory.Exists(save)) Directory.Delete(save, true);
        EngineHost.SavePath = save;
        EngineHost.Log = log.Add;
        Start.Scene.Build();
        var pd = GameManager.Instance.GetPlayerData();
        pd.equipSkills[0]="A,6"; pd.equipSkills[1]="B,6"; pd.equipSkills[2]="A,6"; pd.equipSkills[3]="A,6"; pd.equipSkills[4]="B,6";
        GuideManager.Instance.NextGuide(GuideManager.GuideState.Guide12);
        pd.maxPassedSceneLevel = 45; foreach (var g in Enum.GetNames(typeof(GuideManager.ConditionGuideState))) GameManager.Instance.GetAdditionData().conditionGuideState.Add(g);
        EngineHost.Run(15f);
        foreach (var name in new[]{"BossBox_1","BossBox_2","BossBox_3","FreeAward_Guide","ChallengeBox_1","TreasureBox_Free","TreasureBox_Max"}) {
            log.Add("== reward " + name);
            var r = UIMgr.Instance.OpenUI<UI_Reward>("UI_Reward");
            bool done = false;
            r.ShowReward(GameConfigMgr.Instance.FindAwardConfig(name), () => done = true);
            for (int k = 0; k < 20 && !done; k++) { EngineHost.Run(1f); if (r.btnGet.gameObject.activeInHierarchy) { try { EngineHost.Click(r.btnGet.gameObject); } catch (Exception e) { log.Add("THROW " + e.GetType().Name + " " + e.StackTrace.Split(new[]{"\n"}, StringSplitOptions.None)[0]); done = true; } } }
            log.Add("== done " + done + " buyMat=" + pd.buyMat + " iron=" + GameManager.Instance.GetAdditionData().equipMat);
        }
        log.Add("== challenge");
        var cm = UIMgr.Instance.OpenUI<UI_ChallengeManager>("UI_ChallengeManager");
        EngineHost.Run(1f);
        cm.ChooseMap(0); EngineHost.Run(0.5f);
        cm.BindChallenge(); EngineHost.Run(1f);
        var mode = UIMgr.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode");
        log.Add("== mode open " + (mode != null) + " top=" + UIMgr.Instance.TopUI?.Identity);
        // equip two skills by drag
        if (mode != null) {
            var skills = mode.storageSkillGroup.GetComponentsInChildren<UI_Skill>();
            log.Add("== challenge skills " + skills.Length);
            for (int i = 0; i < Math.Min(3, skills.Length); i++) EngineHost.Drag(skills[i].gameObject, mode.equipSkillGroup.transform.GetChild(i).gameObject);
            try { mode.BeginBattle(); } catch (Exception e) { log.Add("THROW " + e); }
            for (int k = 0; k < 120; k++) { EngineHost.Run(1f); if (UIMgr.Instance.TopUI is UI_ChallengeWin || UIMgr.Instance.TopUI is UI_ChallengeLose) break; }
            log.Add("== challenge end top=" + UIMgr.Instance.TopUI?.Identity + " t");
        }
        EngineHost.Log = Console.Out.WriteLine;
        Assert.Fail(string.Join("\n", log.Where(l => l.StartsWith("==") || l.StartsWith("THROW") || l.StartsWith("Exception") || l.StartsWith("   at ") || l.StartsWith("Error") || l.StartsWith("Warning") || l.StartsWith("real begin") || l.StartsWith("iswin"))));
    }
}
