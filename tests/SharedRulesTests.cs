/*
 * Loads stage 2 through Kit with one layout (Item0 in room BG0; IvyUp, MedicineBoxTenkey and Item1
 * in close-up Ivy) and checks close-up parents, item slots, stage arrows and go buttons, the saved
 * clear stage, and which ads show. Kit.Load wipes prefs and rebuilds the scene, so one test may
 * load several times.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the shared in-stage jobs rest on.</summary>
public class SharedRulesTests
{
    static GM_St2 Load(string views = "", string prefs = "")
    {
        return Kit.Load<GM_St2>(2, "BG0: Item0", "Ivy: IvyUp MedicineBoxTenkey Item1; " + views, "", "Item=Item0,Item1", prefs);
    }

    [Fact]
    public void ClosingAChildViewNamesItsParent()
    {
        // Views named with no events exist only as empty groups under GimmicGroup, ready to be
        // shown.
        var gm = Load("MedicineBoxTenkey: ; WoodBoxTenkey: ; WoodBox: ; Weight: ; SokoHaisenBoxTenkey: ; RagioUp: ; Letter: ");
        // Letter has no parent, so the check is expected to be false and the name stays the view's
        // own.
        foreach (var (view, parent) in new[] { ("WoodBoxTenkey", "WoodBox"), ("WoodBox", "Shelf3"), ("Weight", "Shelf3"),
            ("SokoHaisenBoxTenkey", "SokoShelf"), ("RagioUp", "Ragio"), ("MedicineBoxTenkey", "Ivy"), ("Letter", null) })
        {
            Kit.View(view).SetActive(true);
            Assert.Equal(parent != null, gm.gimmic_group.RedisplayCheck());
            Assert.Equal(parent ?? view, gm.gimmic_group.GimmicUpName);
            Kit.View(view).SetActive(false);
        }
    }

    [Fact]
    public void ItemSlotsKeepOneSelectionAndDeleteEveryMatch()
    {
        var gm = Load();
        Kit.UI.ItemGet("item_memo_s");
        Kit.UI.ItemGet("item_memo_s");
        Kit.UI.ItemGet("item_key_s");
        Kit.UI.GimmicItemUnDisp();
        Kit.Slot(0);
        Kit.Slot(0);
        Kit.Slot(2);
        // After slot 0 is pressed twice and slot 2 once, only slot 2 counts as pushed.
        Assert.Equal(new[] { false, false, true }, gm.toolT.ItemPushFlg.Take(3));
        Assert.False(gm.toolT.ItemUpFlg[0]);
        Kit.Slot(3);
        Assert.True(gm.toolT.ItemPushFlg[2]);

        Kit.UI.ItemDelete("item_memo_s");
        // Both slots that held the memo are cleared, not only the first.
        Assert.Equal(new[] { false, false, true }, gm.toolT.ItemBox.Take(3).Select(b => b.enabled));
        Assert.False(gm.toolT.Cursor.enabled);
        Kit.UI.ItemGet("item_glue_s");
        // A new item takes the first free slot, 0, ahead of the key kept in slot 2.
        Assert.Equal("item_glue_s", gm.toolT.ItemBox[0].spriteName);
    }

    [Fact]
    public void ArrowsLinkNeighboursAndGoButtonsJump()
    {
        Load();
        var toolB = Kit.ToolB;
        // Cases are (StageState, arrow, expected): from 2 the right arrow wraps to 0, and from 0
        // the left arrow stays at 0.
        foreach (var (from, arrow, to) in new[] { (0, "LeftBtn", 0), (1, "RightBtn", 2), (2, "RightBtn", 0), (3, "RightBtn", 4),
            (4, "LeftBtn", 3), (2, "LeftBtn", 1) })
        {
            toolB.StageState = from;
            toolB.StageArrow(arrow);
            Assert.Equal(to, toolB.StageState);
        }
        Assert.True(Kit.Obj("LeftBtn").activeSelf && Kit.Obj("RightBtn").activeSelf);
        toolB.StageArrow("GoBtn7");
        Kit.Run(0.4f);
        // BG7 stands 700 above the stage group, so reaching the origin means the view moved to
        // room 7.
        Assert.Equal(Vector3.zero, Kit.View("BG7").transform.position);
    }

    [Fact]
    public void ClearStageNoOnlyRises()
    {
        Load(prefs: "ClearStageNo=5");
        GameObject.Find("SavetoSaver").SendMessage("StageSave");
        // A saved 5 is not lowered by clearing stage 2.
        Assert.Equal(5, PlayerPrefs.GetInt("ClearStageNo", 0));
        Assert.Equal("clear", PlayerPrefs.GetString("ClearStage_2"));
    }

    [Fact]
    public void InterstitialModeIsReadFromItsPartOfTheSetting()
    {
        foreach (var (prefs, resume, menu) in new[] { ("interstitialmode=nend,goodad", "NendInterstitialShow", "GoodAdShow"),
            ("interstitialmode=nend", null, null), ("interstitialmode=nend,goodad; adenable=adoff", null, null),
            ("interstitialmode=nend,goodad; interstitialmenurate=0", "NendInterstitialShow", null) })
        {
            // Each case's own settings come after the rate of 100, so the last case's rate of 0
            // replaces it.
            Load(prefs: "interstitialmenurate=100; " + prefs);
            var ads = Kit.Get<AdManager>("AdManager");
            Engine.Broadcast("OnApplicationPause", false);
            // This gives null when no ad was called, and the test errors if more than one was.
            Assert.Equal(resume, ads.Calls.Keys.SingleOrDefault());
            ads.Calls.Clear();
            Kit.Press("MenuBtn", Kit.UI.MenuBtnPush);
            Kit.Run(0.5f);
            Assert.Equal(menu, ads.Calls.Keys.SingleOrDefault());
        }
    }
}
