// The host's part of the game, as the Unity editor's scene would hold it: the objects, their
// components and serialized fields, the prefabs and blank placeholder sprites, and the inspector's
// button wiring. Engine.Load then starts it.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Spine.Unity;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// The number of floors built. Floor i is placed at y -3 - 3i, so Floor 1 sits at -3 and Floor
    /// 2 at -6, below the elevator at 0.
    /// </summary>
    public const int Floors = 2;

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject item = new GameObject(name);
        item.transform.position = new Vector3(x, y, 0);
        if (parent != null)
        {
            item.transform.parent = parent.transform;
        }
        return item;
    }

    // What the inspector sets on a component
    private static void Set(object component, params object[] fields)
    {
        // fields alternates names and values, so it needs an even length. For example, Set(c, "a",
        // 1, "b", 2) sets a and then b. Public and non-public instance fields are both found. A
        // name that is not found makes GetField return null, and the SetValue call then throws.
        for (int i = 0; i < fields.Length; i += 2)
        {
            component.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
    }

    /// <summary>
    /// Adds the component and sets its fields in one step, returning it for further wiring.
    /// </summary>
    private static T Add<T>(GameObject item, params object[] fields) where T : Component, new()
    {
        T component = item.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    /// <summary>
    /// The sprite is a new placeholder named by sprite. Passing active false makes the object start
    /// hidden.
    /// </summary>
    private static GameObject Picture(string name, GameObject parent, string sprite, bool active = true)
    {
        GameObject item = Make(name, parent);
        item.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
        item.SetActive(active);
        return item;
    }

    /// <summary>
    /// A TextMeshPro label in the world, as opposed to UiLabel's UI Text inside the popups.
    /// </summary>
    private static TextMeshPro Label(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<TextMeshPro>();
    }

    private static Text UiLabel(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// The listener is added only when click is given, so the Level and Manager buttons built in
    /// Workplace get none here.
    /// </summary>
    private static GUIButton Button(string name, GameObject parent, UnityAction click = null)
    {
        GameObject item = Picture(name, parent, "Button");
        GUIButton button = Add<GUIButton>(item, "normalSprite", new Sprite("Button"), "disabledSprite", new Sprite("Button Off"));
        if (click != null)
        {
            button.onClicked.AddListener(click);
        }
        return button;
    }

    private static Button UiButton(string name, GameObject parent, UnityAction click)
    {
        GameObject item = Make(name, parent);
        item.AddComponent<Image>().sprite = new Sprite("Button");
        Button button = item.AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// Builds one sprite per name, in the given order, with the suffix appended. Skill names
    /// therefore give sprites such as "MiningSpeed Ready", at the index of that Skill value.
    /// </summary>
    private static Sprite[] Sprites(string suffix, params string[] names)
    {
        return Array.ConvertAll(names, name => new Sprite(name + suffix));
    }

    /// <summary>
    /// A new array on each call, so the miner and transporter prefabs do not share one.
    /// </summary>
    private static MineralSprite[] Minerals()
    {
        return new MineralSprite[]
        {
            new MineralSprite { mineral = Mineral.Coal, sprite = new Sprite("Coal") },
            new MineralSprite { mineral = Mineral.Gold, sprite = new Sprite("Gold") }
        };
    }

    /// <summary>
    /// Reads Setting.json next to the executable. IncludeFields lets the serializer fill public
    /// fields, and the converter accepts enum names written as text. If the file is missing,
    /// ReadAllText throws.
    /// </summary>
    public static Setting LoadSetting()
    {
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        options.Converters.Add(new JsonStringEnumConverter());
        return JsonSerializer.Deserialize<Setting>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Setting.json")), options);
    }

    // The parts that a floor and the warehouse share; the workers walk between the two points
    private static void Workplace(MonoBehaviour place, float gathering, float exploited, UnityAction appoint, UnityAction boost)
    {
        GameObject root = place.gameObject;
        // Both points take the place's y, so gathering and exploited are only the x coordinates.
        float y = root.transform.position.y;
        GUIButton level = Button("Level", root);
        GameObject target = Make("Target Manager", root);
        target.AddComponent<SkeletonAnimator>();
        target.SetActive(false);
        // One call serves both MineShaft and Warehouse, so each of these names must be a field on
        // both types. A floor's points at x 2 and 8 are 6 apart, and the warehouse's at x -6 and
        // -1 are 5 apart.
        Set(place,
            "levelButton", level,
            "levelLabel", level.gameObject.AddComponent<TextMeshPro>(),
            "managerButton", Button("Manager", root),
            "appointButton", Button("Appoint", root, appoint),
            "boostButton", Button("Boost", root, boost).gameObject,
            "boostAura", Picture("Boost Aura", root, "Aura", false),
            "managerNull", Picture("Manager Null", root, "No Manager"),
            "targetManager", target,
            "skillSprite", Make("Skill", root).AddComponent<SpriteRenderer>(),
            "timerLabel", Label("Timer", root),
            "gatheringPoint", Make("Gathering Point", root, gathering, y).transform,
            "exploitedPoint", Make("Exploited Point", root, exploited, y).transform);
    }

    /// <summary>Builds the scene in an empty engine; Engine.Load starts it.</summary>
    public static void Build()
    {
        // Reset clears the engine first, so Build always starts from an empty scene.
        Engine.Reset();
        Add<Utilities>(Make("Utilities"));
        GameObject notify = Make("Notify");
        Add<Notify>(notify, "animations", notify.AddComponent<Animation>(), "notificationLabel", UiLabel("Label", notify));
        GameObject sound = Make("Sound");
        // The clips are given in this order: Boost, then Notification.
        Add<Sound>(sound, "source", sound.AddComponent<AudioSource>(), "clips", new AudioClip[] { new AudioClip("Boost"), new AudioClip("Notification") });

        // Popups, one for each Graphic.Dialog, hidden
        GameObject ui = Make("Graphic");
        Graphic graphic = ui.AddComponent<Graphic>();
        // The order must match Graphic.Dialog (MoreGame, Upgrade, Manager, Overview), because
        // ShowPopup indexes by the enum's value. popups[1], popups[2] and popups[3] below rely on
        // this.
        GameObject[] popups = { Make("More Game", ui), Make("Upgrade", ui), Make("Managers", ui), Make("Overview", ui) };
        Set(graphic, "popups", popups);
        // Model receives the setting read from Setting.json.
        Model model = Add<Model>(Make("Model"), "setting", LoadSetting());
        GameObject hud = Make("Controller");
        // Created before the floors, so the warehouse and the Upgrade button can be wired to it
        // later in Build.
        Controller controller = hud.AddComponent<Controller>();
        Manager manager = Make("Manager").AddComponent<Manager>();

        // Floors
        GameObject minerPrefab = Engine.Asset(Make("Miner"));
        Picture("Body", minerPrefab, "Miner").AddComponent<Animator>();
        // The mineral picture starts hidden.
        Add<Miner>(minerPrefab, "mineral", Picture("Mineral", minerPrefab, "Coal", false), "mineralSprite", Minerals());
        MineShaft[] mineShafts = new MineShaft[Floors];
        for (int i = 0; i < Floors; i++)
        {
            // The names "Floor 1" and "Floor 2" matter, because the tutorial finds its targets by
            // these paths.
            GameObject floor = Make("Floor " + (i + 1), null, 0, -3 - 3 * i);
            MineShaft mineShaft = mineShafts[i] = floor.AddComponent<MineShaft>();
            // Appoint starts mining and Boost runs the manager skill of this same floor.
            Workplace(mineShaft, 2, 8, mineShaft.StartMining, mineShaft.ManagerSkill);
            GameObject crate = Picture("Crate", floor, "Crate");
            Set(mineShaft, "minerOffset", 0.8f, "minerPrefab", minerPrefab, "mineShaftGroup", Make("Miners", floor).transform,
                "crateAnimation", crate.AddComponent<Animation>(), "cashLabel", crate.AddComponent<TextMeshPro>());
        }

        // Elevator, its cabin at the top of the shaft
        GameObject shaft = Make("Elevator", null, 0, 0);
        Elevator elevator = shaft.AddComponent<Elevator>();
        // The elevator's button calls StartMove. Collect starts hidden.
        Set(elevator, "appointButton", Button("Button", shaft, elevator.StartMove), "collect", Picture("Collect", shaft, "Collect", false),
            "cashLabel", Label("Cash", shaft), "loadLabel", Label("Load", shaft));
        // Hidden here and handed to TutorialStep6.
        GameObject elevatorArrow = Picture("Manager Arrow", shaft, "Arrow", false);

        // Warehouse
        GameObject transporterPrefab = Engine.Asset(Make("Transporter"));
        Picture("Body", transporterPrefab, "Transporter").AddComponent<Animator>();
        Add<Transporter>(transporterPrefab, "mineral", Picture("Mineral", transporterPrefab, "Coal", false), "mineralSprite", Minerals(),
            "cashIcon", Picture("Cash Icon", transporterPrefab, "Cash", false), "cashLabel", Label("Cash", transporterPrefab));
        // Placed at (-4, 1), so its gathering and exploited points lie at y 1.
        GameObject store = Make("Warehouse", null, -4, 1);
        Warehouse warehouse = store.AddComponent<Warehouse>();
        Workplace(warehouse, -6, -1, warehouse.StartTransport, warehouse.ManagerSkill);
        GameObject jumpCash = Make("Jump Cash", store);
        TextMeshPro jumpLabel = Label("Label", jumpCash);
        // The label stays hidden until JumpCash shows it.
        jumpLabel.gameObject.SetActive(false);
        GameObject warehouseArrow = Picture("Manager Arrow", store, "Arrow", false);
        // The warehouse receives its Boost, the elevator it collects from, and the controller it
        // reports to.
        Set(warehouse, "transporterOffset", 1f, "boost", store.AddComponent<Boost>(), "elevator", elevator, "jumpCash", Add<JumpCash>(jumpCash, "label", jumpLabel),
            "controller", controller, "warehouseGroup", Make("Transporters", store).transform, "jumpCashPoint", Make("Jump Cash Point", store, -6, 2).transform,
            "tutorialArrow", warehouseArrow, "transporterPrefab", transporterPrefab);

        // Upgrade popup
        GUIButton upgrade = Button("Upgrade", popups[1], controller.Upgrade);
        // Closing only hides the popup. Controller keeps its target.
        Button upgradeClose = UiButton("Close", popups[1], () => graphic.ShowPopup(false, Graphic.Dialog.Upgrade));
        // Controller.Figure writes to indexes 0 to 3, so exactly four figure labels are given.
        Set(controller, "mineral", Mineral.Coal, "model", model, "graphic", graphic, "mineShafts", mineShafts, "elevator", elevator, "warehouse", warehouse,
            "cashLabel", Label("Cash", hud), "superCashLabel", Label("Super Cash", hud), "levelLabel", UiLabel("Level", popups[1]),
            "figureLabels", new Text[] { UiLabel("Figure 1", popups[1]), UiLabel("Figure 2", popups[1]), UiLabel("Figure 3", popups[1]), UiLabel("Figure 4", popups[1]) },
            "priceLabel", UiLabel("Price", popups[1]));

        // Manager popup, overview and its row prefab
        UiButton("Hire", popups[2], manager.Hire);
        UiButton("Assign", popups[2], manager.Assign);
        UiButton("Unassign", popups[2], manager.Unassign);
        UiButton("Close", popups[2], () => graphic.ShowPopup(false, Graphic.Dialog.Manager));
        // Manager.Overview places each new row under this transform.
        GameObject content = Make("Content", popups[3]);
        UiButton("Activate", popups[3], manager.ActiveAll);
        UiButton("Close", popups[3], () => manager.Overview(false));
        GameObject itemPrefab = Engine.Asset(Make("Overview Item"));
        Add<OverviewItem>(itemPrefab, "iconSkill", Make("Skill", itemPrefab).AddComponent<Image>(), "managerIcon", Make("Avatar", itemPrefab).AddComponent<Image>(),
            "managerBorder", Make("Border", itemPrefab).AddComponent<Image>(), "title", UiLabel("Title", itemPrefab), "experience", UiLabel("Experience", itemPrefab),
            "duration", UiLabel("Duration", itemPrefab), "effective", UiLabel("Effective", itemPrefab), "totalExtraction", UiLabel("Extraction", itemPrefab),
            "juniorBorder", new Sprite("Junior Border"), "seniorBorder", new Sprite("Senior Border"), "executiveBorder", new Sprite("Executive Border"),
            "managerNull", new Sprite("No Manager"));
        // Enum.GetNames lists the names in value order, so the Ready and Used sprites line up with
        // the Skill indexes used by GetSkillSprite.
        string[] skills = Enum.GetNames(typeof(Skill));
        GameObject special = Make("Special");
        Button overview = UiButton("Overview", special, () => manager.Overview(true));
        // avatars follows the order of Experience, for GetManagerAvatar.
        Set(manager, "model", model, "graphic", graphic, "mineShafts", mineShafts, "elevator", elevator, "warehouse", warehouse,
            "managerLabel", UiLabel("Manager", popups[2]), "hiredLabel", UiLabel("Hired", popups[2]), "priceLabel", UiLabel("Price", popups[2]),
            "activeLabel", overview.gameObject.AddComponent<TextMeshPro>(), "overviewContent", content.transform, "overviewItemPrefab", itemPrefab,
            "skillReady", Sprites(" Ready", skills), "skillUsed", Sprites(" Used", skills), "avatars", Sprites(" Avatar", Enum.GetNames(typeof(Experience))));

        // One-time reward
        MoreGame moreGame = Make("MoreGame").AddComponent<MoreGame>();
        // moreGame is assigned before this lambda runs, so the lambda can use it.
        Set(moreGame, "graphic", graphic, "moreGameButton", UiButton("More Game", special, () => moreGame.MoreGamePopup(true)).gameObject);
        UiButton("Reward", popups[0], moreGame.MoreGameClick);
        UiButton("Close", popups[0], () => moreGame.MoreGamePopup(false));
        // The popups are hidden only after all their children are added. Each one opens again
        // through Graphic.ShowPopup.
        foreach (GameObject popup in popups)
        {
            popup.SetActive(false);
        }

        Make("Network").AddComponent<Network>();
        GameObject weather = Make("Weather");
        // Each element pairs a day sprite and a night sprite with the renderer that shows them.
        Add<Weather>(weather, "elements", new Weather.Element[]
        {
            new Weather.Element { day = new Sprite("Day Sky"), night = new Sprite("Night Sky"), target = Make("Sky", weather).AddComponent<SpriteRenderer>() },
            new Weather.Element { day = new Sprite("Day Ground"), night = new Sprite("Night Ground"), target = Make("Ground", weather).AddComponent<SpriteRenderer>() }
        });

        // Tutorial steps and their arrows, in the order of the steps
        GameObject tutorial = Make("Tutorial");
        // Engine.Find uses paths made of the names given above, such as the root "Floor 1" and its
        // child "Appoint", so renaming either breaks these lookups.
        Add<TutorialStep1>(tutorial, "arrow", Picture("Arrow 1", tutorial, "Arrow"), "target", Engine.Find("Floor 1/Appoint").GetComponent<GUIButton>());
        Add<TutorialStep2>(tutorial, "arrow", Picture("Arrow 2", tutorial, "Arrow"), "target", Engine.Find("Elevator/Button").GetComponent<GUIButton>());
        Add<TutorialStep3>(tutorial, "arrow", Picture("Arrow 3", tutorial, "Arrow"), "target", Engine.Find("Warehouse/Appoint").GetComponent<GUIButton>());
        Add<TutorialStep4>(tutorial, "arrow", Picture("Arrow 4", tutorial, "Arrow"), "target", Engine.Find("Floor 1/Level").GetComponent<GUIButton>());
        Add<TutorialStep5>(tutorial, "arrow", Picture("Arrow 5", tutorial, "Arrow"), "target", upgrade);
        // The last step also receives the Special group and both hidden manager arrows.
        Add<TutorialStep6>(tutorial, "arrow", Picture("Arrow 6", tutorial, "Arrow"), "target", upgradeClose, "hideSpecial", special,
            "elevatorArrow", elevatorArrow, "warehouseArrow", warehouseArrow);
    }
}
