using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds a stage scene as the engine would from a scene file, and plays it as a player would.
/// Layouts name where the gimmick objects stand: "Parent: Child Child; Parent2: Child".
/// rooms: the room backgrounds BG0..BG8 under StageGroup (room events not named stand in BG0).
/// views: the close-up views under GimmicGroup (GM_Base's own not named stand in view "Desk");
/// an event that has the name of a view opens it. items: the item views under GimmicItemGroup.
/// fields: the stage's serialized fields, "Field=Obj; Array=Obj0,Obj1"; objects not made yet are made.
/// A serialized field left empty that is not an array gets the object of its own name.
/// </summary>
public static class Kit
{
    static readonly string[] RoomEvents = ("Shelf0 Shelf1 Shelf2 Shelf3 Shelf4 Ivy Cart Bed CardBox ToolBox Desk Curtain0 " +
        "Curtain1 Tv Cabinet Gareki Water Boat LibShelf0 LibShelf1 SokoShelf SwichBoard0 SwichBoard1 Ragio Manhole Tram").Split(' ');
    static readonly string[] BaseEvents = ("Drawer0 Drawer1 Drawer2 Drawer3 DrawerUp0 DrawerUp1 DrawerUp2 DrawerUp3 MedicineBoxUp0 " +
        "MedicineBoxUp1 ToolBoxUp0 ToolBoxUp1 DeskUp0 DeskUp1 DeskUp2 DeskUpCollider0 DeskUpCollider1 Megane ShelfSlider BoardUp0 " +
        "BoardUp1 CabinetUp0 CabinetUp1 ManholeCover TramUp0 TramUp1 DisplayOn").Split(' ');
    public const int Slots = 8;
    static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
    static readonly Dictionary<string, GameObject> groups = new Dictionary<string, GameObject>();
    static int spots;

    static Kit()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "kit-prefs-" + Guid.NewGuid() + ".txt"));
    }

    public static GM_Base GM { get { return GM_Base.Instance; } }
    public static NGUIManager UI { get { return NGUIManager.Instance; } }
    public static NGUI_Toolbar_B ToolB { get { return GM.toolB; } }

    /// <summary>The NGUI_Text line shown, or -1 when no line shows.</summary>
    public static int Line { get { return ToolB.Text.gameObject.activeSelf ? ToolB.OldTextNo : -1; } }

    public static bool Cleared { get { return GM.ClearBtn.gameObject.activeSelf; } }

    /// <summary>After the clear fade, the clear button shows and no script logged an error.</summary>
    public static void Clears(float seconds = 1.1f)
    {
        Run(seconds);
        Assert.True(Cleared);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Loads stage n with its scene, saved prefs "key=value; ...", and runs the start fade until taps open.</summary>
    public static T Load<T>(int n, string rooms = "", string views = "", string items = "", string fields = "",
        string prefs = "", Action build = null) where T : GM_Base
    {
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in Pairs(prefs, '=')) PlayerPrefs.SetString(key, value);
        AudioController.Log.Clear();
        Engine.Errors.Clear();
        Engine.Register("st" + n, () =>
        {
            Build(rooms, views, items);
            var gm = Obj("GameManager", "GameManager").AddComponent<T>();
            Fill(gm, fields);
            build?.Invoke();
            foreach (var f in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (f.IsDefined(typeof(SerializeField), false) && f.GetValue(gm) == null
                    && (f.FieldType == typeof(GameObject) || f.FieldType.IsSubclassOf(typeof(Component))))
                    Fill(gm, f.Name + "=" + f.Name);
        });
        Engine.Load("st" + n);
        Engine.Run(2.2f);
        return (T)GM;
    }

    static void Build(string rooms, string views, string items)
    {
        made.Clear();
        groups.Clear();
        spots = 0;
        Make<Camera>("View Camera");
        Make<Camera>("NGUICamera", "NGUICamera");
        Make<Camera>("Main Camera", "MainCamera");
        Make<InputEventTrigger>("Input", "Input").taplayers = -1;
        Make<SavetoSaver>("SavetoSaver");
        Make<AdManager>("AdManager");
        foreach (var (tag, z) in new[] { ("UpCollider", -1), ("TextCollider", -1.5f), ("MenuCollider", -5), ("MapCollider", -5),
            ("HintCollider", -5), ("FeadCollider", -6) })
            Blocker(tag, tag, z);
        Blocker("MapCollider1", "Untagged", -5).SetActive(false);
        var fade = Make<UISprite>("FeadBG", "FeadBG");
        fade.color = new Color(0, 0, 0, 1);
        Make<Animation>("ClearBtn", "ClearBtn");
        var ui = Make<NGUIManager>("UI Root");
        Make<NGUI_Text>("UI Root");
        Make<NoChange>("StageNo", fields: "Nums=Num0,Num1");

        var top = new[] { Make<StageGroup>("StageGroup", "StageGroup").gameObject,
            Make<GimmicGroup>("GimmicGroup", "GimmicGroup").gameObject, Make<GimmicItemGroup>("GimmicItemGroup", "GimmicItemGroup").gameObject };
        top[0].transform.localPosition = Vector3.zero;
        top[1].transform.localPosition = new Vector3(0, 0, -2);
        top[2].transform.localPosition = new Vector3(0, 0, -3);
        var roomList = Layout(rooms);
        for (int i = 0; i < 9; i++)
        {
            var bg = Group("BG" + i, top[0], "BG" + i);
            bg.transform.localPosition = new Vector3(0, 100 * i, 0);
        }
        var roomsNamed = roomList.SelectMany(r => r.Value).ToList();
        roomList.Add(new KeyValuePair<string, string[]>("BG0", RoomEvents.Except(roomsNamed).ToArray()));
        var viewList = Layout(views);
        var rest = BaseEvents.Except(viewList.SelectMany(v => v.Value)).ToArray();
        var desk = viewList.FindIndex(v => v.Key == "Desk");
        if (desk < 0) viewList.Add(new KeyValuePair<string, string[]>("Desk", rest));
        else viewList[desk] = new KeyValuePair<string, string[]>("Desk", viewList[desk].Value.Concat(rest).ToArray());
        var itemList = Layout(items);
        foreach (var view in viewList) Group(view.Key, top[1]);
        foreach (var item in itemList) Group(item.Key, top[2]);
        Events(roomList, viewList);
        Events(viewList, viewList);
        Events(itemList, itemList);

        var info = Make<NGUI_Info>("Info", "Info", "MenuBtn=MenuBtn; Menu=Menu; Buttons=Buttons; Map=Map; MapBtn=MapBtn; " +
            "MapCollider=MapCollider,MapCollider1; StageBtn=" + Names("StageBtn", 9) + "; SlideBG=SlideBG; LineCloseBtn=LineCloseBtn; " +
            "LineFill=LineFill; StName=" + Names("StName", 9) + "; GoBtn=" + Names("GoBtn", 9) + "; DiaryPage=DiaryPage");
        foreach (var name in Names("GoBtn", 9).Split(',').Append("LineCloseBtn")) Obj(name).GetComponent<Collider2D>().enabled = false;
        info.MenuBtn.spriteName = "btn_menu_01";
        info.MapBtn.spriteName = "btn_map_01";
        foreach (var name in "Menu Buttons DiaryPage Tuto Rectangle SceneFead MoreApp".Split(' ')) Obj(name).SetActive(false);
        Make<NGUIDiaryPage>("DiaryPage", fields: "DiaryPage=DiaryPage; BG=DiaryPage0,DiaryPage1,DiaryPage2; RightBtn=DiaryRight; LeftBtn=DiaryLeft");
        Make<NGUITutorial>("Tuto", fields: "Tuto=Tuto; BG=Tuto0,Tuto1,Tuto2; RightBtn=TutoRight; LeftBtn=TutoLeft");
        foreach (var (panel, children) in new[] { ("Rectangle", "NextBtn RetryBtn HomeBtn"),
            ("DiaryPage", "DiaryPage0 DiaryPage1 DiaryPage2 DiaryRight DiaryLeft DiaryClose"), ("Tuto", "Tuto0 Tuto1 Tuto2 TutoRight TutoLeft TutoClose") })
            foreach (var child in children.Split(' ')) Obj(child).transform.parent = Obj(panel).transform;
        foreach (var name in "DiaryLeft DiaryPage1 DiaryPage2 Tuto1 Tuto2".Split(' ')) Obj(name).SetActive(false);
        foreach (var name in "CabinetUp0 CabinetUp1".Split(' ')) Obj(name).GetComponent<SpriteRenderer>().enabled = false;
        var hint = Make<AdWebViewHint>("HintBoard", fields: "Info=Info");
        var toolT = Make<NGUI_Toolbar_T>("Toolbar_T", "Toolbar_T", "Cursor=Cursor; UseItemBox=" + Names("UseItemBox", Slots) +
            "; ItemBox=" + Names("ItemBox", Slots) + "; MenuBtn=MenuBtn; BtnHint=BtnHint; BtnHintClose=BtnHintClose; " +
            "HintCollider=HintCollider; hintview=HintBoard");
        toolT.Cursor.enabled = false;
        foreach (var box in toolT.ItemBox) box.enabled = false;
        Obj("BtnHintClose").SetActive(false);
        Make<UIAnchor>("Toolbar_B", "Toolbar_B");
        var toolB = Make<NGUI_Toolbar_B>("Toolbar_B", fields: "info=Info; LeftBtn=LeftBtn; RightBtn=RightBtn; UpCloseBtn=UpCloseBtn; " +
            "UpItemCloseBtn=UpItemCloseBtn; TextCloseBtn=TextCloseBtn; Text=Text");
        foreach (var name in "LeftBtn UpCloseBtn UpItemCloseBtn TextCloseBtn Text".Split(' ')) Obj(name).SetActive(false);
        Get<UISprite>("LeftBtn");
        Get<UISprite>("RightBtn");
        Fill(ui, "info=Info; toolT=Toolbar_T; toolB=Toolbar_B; Tuto=Tuto; Rectangle=Rectangle; Fead=SceneFead; FeadBG=SceneFead; MoreApp=MoreApp");
    }

    /// <summary>Numbered names, "Name0,Name1,...", for a field list (or with " " for a layout).</summary>
    public static string Names(string name, int count, string separator = ",")
    {
        return string.Join(separator, Enumerable.Range(0, count).Select(i => name + i));
    }

    static List<KeyValuePair<string, string[]>> Layout(string layout)
    {
        return Pairs(layout, ':').Select(p => new KeyValuePair<string, string[]>(p.Item1,
            p.Item2.Split(' ', StringSplitOptions.RemoveEmptyEntries))).ToList();
    }

    static IEnumerable<(string, string)> Pairs(string list, char separator)
    {
        return list.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(p => p.Split(separator))
            .Select(p => (p[0].Trim(), p[1].Trim()));
    }

    /// <summary>A view or room: an ObjGroup whose children are gimmick events.</summary>
    static GameObject Group(string name, GameObject parent, string tag = "Untagged")
    {
        var group = groups[name] = new GameObject(name) { tag = tag };
        group.AddComponent<ObjGroup>();
        group.transform.parent = parent.transform;
        group.transform.localPosition = Vector3.zero;
        return group;
    }

    static void Events(List<KeyValuePair<string, string[]>> layout, List<KeyValuePair<string, string[]>> views)
    {
        foreach (var group in layout)
            foreach (var name in group.Value)
            {
                var gimmick = Make<GimmicEventBase>(name);
                gimmick.gameObject.AddComponent<ButtonTweenScale>();
                gimmick.transform.parent = groups[group.Key].transform;
                gimmick.transform.localPosition = Spot();
                if (views.Any(v => v.Key == name)) Fill(gimmick, "UpObj", groups[name]);
            }
    }

    static Vector3 Spot() { return new Vector3(10 * ++spots, 0, 0); }

    /// <summary>A collider over the whole screen that takes the taps under it. The lines' one lies under the close-ups,
    /// whose taps go on while a line shows (TextForcingClose).</summary>
    static GameObject Blocker(string name, string tag, float z)
    {
        var blocker = Obj(name, tag);
        blocker.GetComponent<BoxCollider2D>().size = new Vector2(1e6f, 1e6f);
        blocker.transform.localPosition = new Vector3(0, 0, z);
        return blocker;
    }

    /// <summary>The object of that name the kit or the test made, made now (sprite and collider at its own spot) if none is.</summary>
    public static GameObject Obj(string name, string tag = "Untagged")
    {
        if (!made.TryGetValue(name, out var obj))
        {
            made[name] = obj = new GameObject(name) { tag = tag };
            obj.AddComponent<SpriteRenderer>();
            obj.AddComponent<BoxCollider2D>();
            obj.transform.localPosition = Spot() + new Vector3(0, -500, 0);
        }
        return obj;
    }

    /// <summary>A room, close-up view or item view of the layouts.</summary>
    public static GameObject View(string name) { return groups[name]; }

    public static T Get<T>(string name) where T : Component
    {
        return Obj(name).GetComponent<T>() ?? Obj(name).AddComponent<T>();
    }

    public static T Make<T>(string name, string tag = "Untagged", string fields = "") where T : Component
    {
        var component = Obj(name, tag).AddComponent<T>();
        Fill(component, fields);
        return component;
    }

    /// <summary>Fills serialized fields from "Field=Obj; Array=Obj0,Obj1", as the engine does from the scene.</summary>
    static void Fill(object target, string fields)
    {
        foreach (var (field, value) in Pairs(fields, '='))
        {
            var type = target.GetType();
            var f = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic);
            while (f == null) f = (type = type.BaseType).GetField(field, System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic);
            var element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            var objects = value.Split(',').Select(n => element == typeof(GameObject) ? (object)Obj(n)
                : Obj(n).GetComponent(element) ?? Obj(n).AddComponent(element)).ToArray();
            if (!f.FieldType.IsArray) Scenes.Fill(target, field, objects[0]);
            else
            {
                var array = Array.CreateInstance(element, objects.Length);
                Array.Copy(objects, array, objects.Length);
                Scenes.Fill(target, field, array);
            }
        }
    }

    static void Fill(object target, string field, object value) { Scenes.Fill(target, field, value); }

    /// <summary>A tap the program's way: the mouse over the object, a frame with the button down, a frame up.</summary>
    public static void Tap(string name)
    {
        Input.mousePosition = Obj(name).transform.position;
        Input.mouseHeld = true;
        Engine.Step();
        Input.mouseHeld = false;
        Engine.Step();
    }

    /// <summary>An NGUI button: its click calls the target, only while the button is active and its collider enabled.</summary>
    public static void Press(string button, Action click)
    {
        Assert.True(Pressable(button), button + " cannot be pressed");
        click();
        Engine.Step();
    }

    public static bool Pressable(string button)
    {
        var obj = Obj(button);
        return obj.activeInHierarchy && obj.GetComponent<Collider2D>().enabled;
    }

    public static void CloseText() { Press("TextCloseBtn", UI.TextUnDisp); }

    /// <summary>Each line in turn is the one shown, and is closed with the text close button.</summary>
    public static void Read(params int[] lines)
    {
        foreach (var line in lines)
        {
            Assert.Equal(line, Line);
            CloseText();
        }
    }
    /// <summary>The close button of a close-up: it keeps the parent view's name, then closes (its two click targets).</summary>
    public static void CloseView()
    {
        Press("UpCloseBtn", () =>
        {
            UI.GimmicUnDispNameDelete();
            UI.GimmicUnDisp();
        });
    }

    /// <summary>The diary page's close button: it closes the page, then the diary's item view (its two click targets).</summary>
    public static void CloseDiary()
    {
        Press("DiaryClose", () =>
        {
            Get<NGUIDiaryPage>("DiaryPage").Close();
            UI.GimmicItemUnDisp();
        });
    }

    public static void CloseItem() { Press("UpItemCloseBtn", UI.GimmicItemUnDisp); }
    public static void Slot(int i) { Press("UseItemBox" + i, () => UI.UseItem("UseItemBox" + i)); }

    /// <summary>The slot that holds the item of that sprite name.</summary>
    public static int SlotOf(string item)
    {
        return Array.FindIndex(GM.toolT.ItemBox, box => box.enabled && box.spriteName == item);
    }

    /// <summary>Selects the item in its slot (one press), as a player does before using it.</summary>
    public static void Select(string item) { Slot(SlotOf(item)); }

    /// <summary>Selects the item, then opens its view with a second press.</summary>
    public static void Enlarge(string item)
    {
        Select(item);
        Select(item);
    }

    public static void Run(float seconds) { Engine.Run(seconds); }
}
