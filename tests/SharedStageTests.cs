/*
 * Drives stage 2's scene through the stage-independent jobs of the GM_Base game manager: the
 * opening fade and chapter cut-in, close-up views, room arrows and the map, text lines, item
 * slots, shared room gimmicks, the menu, hint board, diary, the clear flow and the return from
 * pause. Load builds the scene through Kit with one fixed layout. Play also clicks past the
 * opening lines, so most tests start in free play. Server is a loopback HTTP listener that the
 * game's posts reach through an environment variable, so a test that posts must create it before
 * Play and dispose of it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The jobs that all stages share, through GM_Base in stage 2's scene.</summary>
public class SharedStageTests
{
    /// <summary>
    /// The layout strings give the rooms with their objects, the close-up views with theirs, the
    /// item view of item_scissors_s and the GM's Item field. prefs and build pass through, so a
    /// test can seed saved values or change the scene before the stage starts.
    /// </summary>
    static GM_St2 Load(string prefs = "", Action build = null)
    {
        return Kit.Load<GM_St2>(2, "BG0: Item0; BG1: Shelf0", "Ivy: IvyUp MedicineBoxTenkey Item1; MedicineBoxTenkey: Bar0",
            "item_scissors_s: Scissors", "Item=Item0,Item1", prefs, build);
    }

    /// <summary>Stage 2's opening lines, each closed with the text close button.</summary>
    static GM_St2 Play(string prefs = "", Action build = null)
    {
        var gm = Load(prefs, build);
        foreach (var wait in new[] { 0, 0.5f, 0, 0, 0.5f }) { Kit.CloseText(); Kit.Run(wait); }
        return gm;
    }

    /// <summary>
    /// Looked up by name on each read rather than cached; the tests read its Banners list and its
    /// Calls counters.
    /// </summary>
    static AdManager Ads { get { return Kit.Get<AdManager>("AdManager"); } }

    /// <summary>A listener on this machine that the server URL setting points at; it keeps the posted forms.</summary>
    sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<string> Posts = new List<string>();

        public Server()
        {
            // Binding port 0 lets the system pick a free port, and the probe is stopped at once so
            // HttpListener can claim that port on the loopback address.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            // The game takes its server address from this variable, so its posts during the test
            // land on this listener.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
            // Requests are served on their own thread because GetContext blocks; IsBackground
            // keeps the thread from holding the test process open.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        // Each post is stored as its path, a '?', then the raw body; e.g. a body
                        // of clearstage=2 posted to / becomes "/?clearstage=2". The lock pairs
                        // with the one in Next.
                        lock (Posts) Posts.Add(context.Request.Url.AbsolutePath + "?" + new StreamReader(context.Request.InputStream).ReadToEnd());
                        // Closing the response sends an empty reply, so the game's request
                        // completes.
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Steps frames until a post has come, as the game goes on while its request is out.</summary>
        public string Next()
        {
            // Steps at most 500 frames with a 10 ms sleep each, about five seconds in all, because
            // the request goes out and is answered while frames run.
            for (int i = 0; i < 500 && Posts.Count == 0; i++) { Engine.Step(); Thread.Sleep(10); }
            // One more frame lets the game handle the reply before the test checks what follows.
            Engine.Step();
            // Returns the oldest post, or null if none came in time, and drops the rest, so the
            // next call waits for a fresh one.
            lock (Posts) { var post = Posts.FirstOrDefault(); Posts.Clear(); return post; }
        }

        public void Dispose()
        {
            // Closing the listener ends the serving thread. Clearing the variable keeps later
            // tests from posting to a closed port.
            listener.Close();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        }
    }

    [Fact]
    public void StartFadesInShowsTheChapterThenOpensTaps()
    {
        // The build step adds a cut-in collider and an NGUI_Cutin with its fields wired, so the
        // chapter cut-in can run in this scene.
        var gm = Load(build: () =>
        {
            Kit.Obj("CutinCollider", "CutinCollider");
            Kit.Make<NGUI_Cutin>("Cutin", fields: "Cutin=Cutin; Label=CutinLabel; Collider=CutinCover");
        });
        // At 0.3 s the fade-in and cut-in are done: the label holds the chapter text, the Cutin
        // object is gone and the fade collider no longer blocks taps.
        Kit.Run(0.3f);
        Assert.Equal("第二章", Kit.Get<UILabel>("CutinLabel").text);
        Assert.False(Kit.Obj("Cutin"));
        Assert.False(gm.FeadCollider.activeSelf);
        Assert.Contains("BGM", AudioController.Playing);
        Assert.Contains("上段バナー", Ads.Banners);
        // Stage 2 has one digit, so Num0 shows it and the second digit, Num1, stays hidden.
        Assert.Equal("2", Kit.Get<UISprite>("Num0").spriteName);
        Assert.False(Kit.Obj("Num1").activeSelf);
        // Without Play the first text line is still open.
        Assert.Equal(23, Kit.Line);
    }

    [Fact]
    public void TapOpensTheCloseUpAndClosingReturnsToItsParent()
    {
        Play();
        // A tap on a collider outside the tap layers, such as an NGUI button, reaches no gimmick below it.
        Kit.Get<InputEventTrigger>("Input").taplayers = ~(1 << 5);
        Kit.Obj("UIButton").layer = 5;
        Kit.Obj("UIButton").transform.position = Kit.Obj("Ivy").transform.position + new Vector3(0, 5, 0);
        Kit.Tap("UIButton");
        Assert.False(Kit.View("Ivy").activeSelf);
        Kit.Tap("Ivy");
        // Opening a view spawns a TouchBase tap effect and makes the tapped object pop larger; 0.2
        // s later its scale is back to 1.
        Assert.NotNull(GameObject.Find("TouchBase(Clone)"));
        Assert.True(Kit.Obj("Ivy").transform.localScale.x > 1);
        Assert.True(Kit.View("Ivy").activeSelf);
        // Sorted so the check ignores the order in which banners were added; a second banner joins
        // the one already shown.
        Assert.Equal(new[] { "アップ画面バナー", "上段バナー" }, Ads.Banners.OrderBy(b => b));
        Kit.Run(0.2f);
        Assert.Equal(1, Kit.Obj("Ivy").transform.localScale.x);

        // A close-up opened from inside another hides its parent. Each CloseView climbs one level,
        // so two closes return to the room, where 下段バナー shows again and the arrow works.
        Kit.Tap("MedicineBoxTenkey");
        Assert.False(Kit.View("Ivy").activeSelf);
        Kit.CloseView();
        Assert.True(Kit.View("Ivy").activeSelf);
        Kit.CloseView();
        Assert.False(Kit.View("Ivy").activeSelf);
        Assert.Contains("下段バナー", Ads.Banners);
        Assert.True(Kit.Pressable("RightBtn"));
    }

    [Fact]
    public void ArrowsAndTheMapGoButtonMoveBetweenRooms()
    {
        Play();
        // RightBtn moves to room BG1: its view sits at the origin and ToolB.StageState records 1,
        // which makes LeftBtn usable.
        Kit.Press("RightBtn", () => Kit.UI.StageArrow("RightBtn"));
        Assert.Equal(Vector3.zero, Kit.View("BG1").transform.position);
        Assert.Equal(1, Kit.ToolB.StageState);
        Assert.True(Kit.Pressable("LeftBtn"));

        // A close-up is opened first to show that going to another place through the map closes
        // it.
        Kit.Tap("Ivy");
        Kit.Press("MapBtn", Kit.UI.MapBtnPush);
        Kit.Run(0.5f);
        Kit.Press("StageBtn3", () => Kit.UI.MapStageChoice("StageBtn3"));
        // The 1.5 s waits cover the map's slides before the next button can be pressed.
        Kit.Run(1.5f);
        Kit.Press("GoBtn3", () => Kit.UI.StageArrow("GoBtn3"));
        Kit.Run(1.5f);
        Assert.Equal(Vector3.zero, Kit.View("BG3").transform.position);
        Assert.False(Kit.View("Ivy").activeSelf);
        Assert.False(Kit.Obj("FeadCollider").activeSelf);
        // Leaving through the map puts the map button back on its btn_map_01 sprite.
        Assert.Equal("btn_map_01", Kit.GM.info.MapBtn.spriteName);
    }

    [Fact]
    public void ALineShowsItsTextAndClosingItChainsTheNext()
    {
        Load();
        Assert.Equal(Kit.Get<NGUI_Text>("UI Root").Line(23), Kit.ToolB.Text.text);
        Assert.False(Kit.Obj("RightBtn").activeSelf);
        Kit.CloseText();
        Assert.Equal(24, Kit.Line);
    }

    [Fact]
    public void ItemsFillSlotsAreSelectedEnlargedDeselectedAndUsedUp()
    {
        Play();
        Kit.Tap("Item0");
        // Picking up Item0 opens its text, puts item_scissors_s into the first slot and shows its
        // enlarged view until the text closes.
        Assert.Equal(29, Kit.Line);
        Assert.Equal("item_scissors_s", Kit.GM.toolT.ItemBox[0].spriteName);
        Assert.True(Kit.View("item_scissors_s").activeSelf);
        Kit.CloseText();
        Assert.False(Kit.View("item_scissors_s").activeSelf);

        // Taps on a slot cycle: the first selects (cursor on), the second enlarges the item, the
        // third deselects (cursor off). CloseItem then shuts the enlarged view.
        Kit.Slot(0);
        Assert.True(Kit.GM.toolT.Cursor.enabled);
        Kit.Slot(0);
        Assert.True(Kit.View("item_scissors_s").activeSelf);
        Kit.Slot(0);
        Assert.False(Kit.GM.toolT.Cursor.enabled);
        Kit.CloseItem();

        // Using the selected scissors on IvyUp inside the Ivy close-up uses them up, so slot 0 is
        // disabled.
        Kit.Select("item_scissors_s");
        Kit.Tap("Ivy");
        Kit.Tap("IvyUp");
        Assert.False(Kit.GM.toolT.ItemBox[0].enabled);
        // The diary does not take the next free slot: DiaryGet puts it in the last one, Slots - 1.
        Kit.GM.toolT.DiaryGet("item_diary_s", false);
        Assert.Equal("item_diary_s", Kit.GM.toolT.ItemBox[Kit.Slots - 1].spriteName);
    }

    [Fact]
    public void SharedRoomGimmicksToggle()
    {
        var gm = Play();
        Kit.Tap("Desk");
        Kit.Tap("Drawer0");
        Assert.True(Kit.Obj("DrawerUp0").activeSelf);
        // An opened drawer shows DrawerUp0 and turns off Drawer0's collider; tapping DrawerUp0
        // closes it again.
        Assert.False(Kit.Obj("Drawer0").collider2D.enabled);
        Kit.Tap("DrawerUp0");
        Assert.False(Kit.Obj("DrawerUp0").activeSelf);
        Kit.Tap("ToolBoxUp0");
        Assert.True(Kit.Obj("ToolBoxUp1").activeSelf);
        Kit.Tap("DeskUpCollider1");
        Assert.True(Kit.Obj("DeskUp2").activeSelf);
        Kit.Tap("DeskUp2");
        Assert.True(Kit.Obj("DeskUp0").activeSelf);
        Kit.Tap("CabinetUp0");
        Kit.Tap("CabinetUp1");
        Assert.False(gm.CabinetUpObj[0].enabled);
        Kit.Tap("BoardUp0");
        Assert.True(Kit.Obj("BoardUp1").activeSelf);
        Assert.True(Kit.Obj("SwichBoard1").activeSelf);
        Kit.Tap("TramUp0");
        Assert.True(Kit.Obj("TramUp1").activeSelf);
        // The shelf slider slides over 0.6 s to local x 1.3, compared to three decimals. The
        // manhole cover fades to alpha 0 over about a second and loses its collider.
        Kit.Tap("ShelfSlider");
        Kit.Run(0.6f);
        Assert.Equal(1.3f, Kit.Obj("ShelfSlider").transform.localPosition.x, 3);
        Kit.Tap("ManholeCover");
        Kit.Run(1.1f);
        Assert.Equal(0, gm.ManholeCoverObj.color.a);
        Assert.False(gm.ManholeCoverObj.collider2D.enabled);
        Kit.Tap("Megane");
        Assert.Equal(233, Kit.Line);
        Kit.CloseText();
        Kit.Tap("Curtain0");
        Assert.True(Kit.Obj("Curtain1").activeSelf);
        Assert.False(Kit.Obj("Curtain0").activeSelf);
    }

    [Fact]
    public void MenuOpensItsButtonsTutorialAndLinks()
    {
        // The prefs make the menu show an interstitial on this first open (rate 100) and give the
        // menu its link target.
        Play("interstitialmenurate=100; interstitialmode=nend,goodad; reviewurl=market://review");
        Kit.Press("MenuBtn", Kit.UI.MenuBtnPush);
        Kit.Run(0.5f);
        Assert.True(Kit.Obj("Buttons").activeSelf);
        Assert.Equal(1, Ads.Calls["GoodAdShow"]);
        // One LeftBtn arrow brings up tutorial page Tuto2, and Close hides the whole Tuto object.
        Kit.UI.BtnTutoPush();
        var tutorial = Kit.Get<NGUITutorial>("Tuto");
        tutorial.ArrowBtnPush("LeftBtn");
        Assert.True(Kit.Obj("Tuto2").activeSelf);
        tutorial.Close();
        Assert.False(Kit.Obj("Tuto").activeSelf);
        Kit.UI.ReviewPush();
        Assert.Equal("market://review", Application.lastURL);
        Assert.Equal("Fin", PlayerPrefs.GetString("ReviewFin"));
        // The report button opens a mailto link, and the more-apps button calls the AdManager
        // once. A second MenuBtn press then folds the buttons away.
        Kit.UI.BtnReportPush();
        Assert.StartsWith("mailto:", Application.lastURL);
        Kit.UI.MoreAppBtnPush();
        Assert.Equal(1, Ads.Calls["MoreAppShow"]);
        Kit.Press("MenuBtn", Kit.UI.MenuBtnPush);
        Kit.Run(0.5f);
        Assert.False(Kit.Obj("Buttons").activeSelf);
    }

    [Fact]
    public void MapOpensAPlacesLineAndFoldsIt()
    {
        Play();
        Kit.Press("MapBtn", Kit.UI.MapBtnPush);
        Kit.Run(0.5f);
        // MapCollider1 is shown while the map is open.
        Assert.True(Kit.Obj("MapCollider1").activeSelf);
        Kit.Press("StageBtn2", () => Kit.UI.MapStageChoice("StageBtn2"));
        Kit.Run(1.5f);
        // After the 1.5 s slide only the chosen place's go button takes presses. LineCloseBtn
        // folds the line again, disabling GoBtn2 and the slide background.
        Assert.True(Kit.Pressable("GoBtn2"));
        Assert.False(Kit.Pressable("GoBtn1"));
        Kit.Press("LineCloseBtn", Kit.UI.LineClosePush);
        Kit.Run(0.5f);
        Assert.False(Kit.Pressable("GoBtn2"));
        Assert.False(Kit.Get<UISprite>("SlideBG").enabled);
        Kit.Press("MapBtn", Kit.UI.MapBtnPush);
        Kit.Run(0.5f);
        Assert.False(Kit.Obj("MapCollider1").activeSelf);
    }

    [Fact]
    public void HintBoardShowsTheStagesPageAndReportsItsUse()
    {
        // The hint board posts its use, so a Server is made first; using var disposes of it when
        // the test ends.
        using var server = new Server();
        Play();
        Kit.Press("BtnHint", Kit.UI.HintDisp);
        var view = GameObject.Find("webViewObjectHint").GetComponent<WebViewObject>();
        // The web view loads a page for stage=2, and the bottom banner is hidden while it shows
        // and returns once the board closes.
        Assert.Contains("stage=2", view.url);
        Assert.True(view.visibility);
        Assert.DoesNotContain("下段バナー", Ads.Banners);
        // The post goes to /hint_update.php, and its form body follows the '?' that Server adds.
        Assert.StartsWith("/hint_update.php?", server.Next());
        Kit.Press("BtnHintClose", Kit.UI.HintUnDisp);
        Assert.False(view.visibility);
        Assert.Contains("下段バナー", Ads.Banners);
    }

    [Fact]
    public void DiaryPagesTurnWithinThePages()
    {
        Play();
        Kit.UI.DiaryPageDisp();
        var diary = Kit.Get<NGUIDiaryPage>("DiaryPage");
        // Two right presses reach DiaryPage2 and leave the right arrow unpressable there; one left
        // press returns to DiaryPage1.
        Kit.Press("DiaryRight", () => diary.ArrowBtnPush("RightBtn"));
        Kit.Press("DiaryRight", () => diary.ArrowBtnPush("RightBtn"));
        Assert.True(Kit.Obj("DiaryPage2").activeSelf);
        Assert.False(Kit.Pressable("DiaryRight"));
        Kit.Press("DiaryLeft", () => diary.ArrowBtnPush("LeftBtn"));
        Assert.True(Kit.Obj("DiaryPage1").activeSelf);
        Kit.CloseDiary();
        Assert.False(Kit.Obj("DiaryPage").activeSelf);
    }

    [Fact]
    public void ClearSavesProgressShowsThePanelAndGoesNext()
    {
        using var server = new Server();
        Play();
        // Using Ivy's Item1 and closing its text clears stage 2 in this layout. 1.1 s later the
        // stage counts as cleared and its clear sound plays.
        Kit.Tap("Ivy");
        Kit.Tap("Item1");
        Kit.CloseText();
        Kit.Run(1.1f);
        Assert.True(Kit.Cleared);
        Assert.Contains("クリア", AudioController.Playing);
        Kit.Press("ClearBtn", Kit.GM.ClearBtnPush);
        // The clear button posts clearstage=2 to the server root, so Next reads "/?clearstage=2".
        Assert.Equal("/?clearstage=2", server.Next());
        // 0.6 s after the clear button the progress is saved (ClearStageNo 2, ClearStage_2
        // "clear"), and the rectangle ad with its clear label runs once and shows.
        Kit.Run(0.6f);
        Assert.Equal(2, PlayerPrefs.GetInt("ClearStageNo", 0));
        Assert.Equal("clear", PlayerPrefs.GetString("ClearStage_2"));
        Assert.Equal(1, Ads.Calls["RectangleShow クリア"]);
        Assert.True(Kit.Obj("Rectangle").activeSelf);
        // NextBtn loads the following stage's scene, st3, after 0.5 s.
        Kit.Press("NextBtn", Kit.UI.SceneNext);
        Kit.Run(0.5f);
        Assert.Equal("st3", Application.loadedLevelName);
    }

    [Fact]
    public void ClearWithoutAnAdManagerStillLiftsTheFade()
    {
        using var server = new Server();
        // The AdManager object is switched off before the stage starts, so the clear flow has to
        // go on without it: the fade collider is lifted, the rectangle still shows and no engine
        // errors are logged.
        Play(build: () => Kit.Obj("AdManager").SetActive(false));
        Kit.Tap("Ivy");
        Kit.Tap("Item1");
        Kit.CloseText();
        Kit.Clears();
        Kit.Press("ClearBtn", Kit.GM.ClearBtnPush);
        // The post's content is not checked here; Next is called so the game's request completes.
        server.Next();
        Kit.Run(0.6f);
        Assert.False(Kit.Obj("FeadCollider").activeSelf);
        Assert.True(Kit.Obj("Rectangle").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackFromPauseShowsTheSavedInterstitial()
    {
        Load("interstitialmode=goodad,nend");
        // A pause then a resume, with no Play, shows the interstitial once, as the GoodAdShow
        // counter records.
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Broadcast("OnApplicationPause", false);
        Assert.Equal(1, Ads.Calls["GoodAdShow"]);
    }
}
