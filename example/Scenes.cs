/*
 * Builds both scenes in code. Register gives Host a builder for index 0 and index 1. Each builder
 * makes GameObjects through small helpers and wires them by setting their fields directly. Menu
 * makes a GameController and four buttons. Level makes the camera, HUD, GameController with its
 * building library, LevelController, and a Canvas holding GUIController and its boards. The parts
 * talk through button listeners, UnityEvents and PropertyBinder components that join a named
 * property on one component to a named property on another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the menu (scene 0) and the level (scene 1) as the engine would load them
/// from their scene files. Every object is made and its fields set before the scene wakes. Models,
/// icons, sounds and materials are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Only maps scene indices to builders. Commands.Start calls this before it loads index 0.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(0, Menu);
        Host.RegisterScene(1, Level);
    }

    /// <summary>
    /// The given types are added as components when the object is made. With no parent, the object
    /// is a scene root, which is what Show looks for when it finds "Canvas".
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject UI(string name, GameObject parent, params Type[] types)
    {
        // Putting RectTransform first gives the object a RectTransform in place of a plain
        // Transform. The casts to RectTransform in Describe and on the list entry rely on this.
        return Make(name, parent, types.Prepend(typeof(RectTransform)).ToArray());
    }

    static GameObject Board(string name, GameObject parent)
    {
        GameObject board = UI(name, parent);
        // Boards start inactive, so they stay hidden, and out of Show's output, until code
        // activates them.
        board.SetActive(false);
        return board;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        var label = UI(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Every button gets an Image, which Click and Describe read for the greyed state. A null
    /// action leaves listeners to be added later; BuildingInstance does this for the timer's boost
    /// button.
    /// </summary>
    static Button Button(string name, GameObject parent, UnityAction action)
    {
        var button = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (action != null)
            button.onClick.AddListener(action);
        return button;
    }

    static Property Prop(Component source, string path)
    {
        // Property names the member Path on Source, with the source's GameObject as its
        // DataContext.
        return new Property { DataContext = source.gameObject, Source = source, Path = path };
    }

    /// <summary>
    /// Host only decides which object carries the PropertyBinder. It can be apart from both ends,
    /// as with the Bindings object, and one host can carry several binders.
    /// </summary>
    static void Bind(GameObject host, Component source, string sourcePath, Component destination, string destinationPath)
    {
        var binder = host.AddComponent<PropertyBinder>();
        binder.source = Prop(source, sourcePath);
        binder.destination = Prop(destination, destinationPath);
    }

    /// <summary>
    /// Wraps one listener in a new UnityEvent, for fields typed as UnityEvent.
    /// </summary>
    static UnityEvent Event(UnityAction action)
    {
        var e = new UnityEvent();
        e.AddListener(action);
        return e;
    }

    /// <summary>
    /// SoundProvider sits on its own root object, while the AudioListener goes on the given object:
    /// the menu's Listener or the level's camera.
    /// </summary>
    static SoundProvider Sounds(GameObject listener)
    {
        var sounds = Make("Sounds", null).AddComponent<SoundProvider>();
        sounds.listener = listener.AddComponent<AudioListener>();
        // In this list's order, index 2 is "cancel" and index 3 is "levelup"; the level plays 2
        // when a build stops and 3 when the level-up board opens.
        sounds.sounds = new[] { "boost", "build", "cancel", "levelup", "destroy", "coins", "tap" }
            .Select(n => new AudioClip { name = n }).ToList();
        sounds.music = new AudioClip { name = "music" };
        return sounds;
    }

    static void Menu()
    {
        // The menu's GameController has menu set and an empty playerResource, and this builder
        // gives it no gui or library.
        var game = Make("GameController", null).AddComponent<GameController>();
        game.menu = true;
        game.playerResource = new ResourceCollection();
        SoundProvider sounds = Sounds(Make("Listener", null));
        GameObject canvas = UI("Canvas", null);
        Label("Title", canvas, "MENU");
        Button("Play", canvas, game.GoLevel);
        Button("Reset", canvas, game.ResetGame);
        Button("Quit", canvas, game.Quit);
        // The button only flips SoundsEnabled; the binder below carries SoundsOn to the provider's
        // SoundChanged.
        Button("Sound", canvas, () => game.SoundsEnabled = !game.SoundsEnabled);
        Bind(canvas, game, "SoundsOn", sounds, "SoundChanged");
    }

    /// <summary>
    /// A collection holding one resource, for example 200 Money.
    /// </summary>
    static ResourceCollection Res(Resource.Type type, int value)
    {
        return new ResourceCollection(new[] { new Resource(type, value) });
    }

    /// <summary>
    /// Builds one library entry. Cost is always Money. The icon sprite and the model prefab are
    /// named after the kind, and size sets both width and height, so 2 gives a 2 by 2 footprint.
    /// </summary>
    static Building Kind(string name, Building.Type type, int cost, float time, ResourceCollection onPress, ResourceCollection onBuild, int size = 1)
    {
        // The model prefab holds only a Renderer, which Show reports as the building's model.
        var b = new Building { icon = new Sprite { name = name }, model = Host.Prefab(new GameObject(name + "Model", typeof(Renderer))) };
        b.data.buildingName = name;
        b.data.buildingType = type;
        b.data.mask.width = b.data.mask.height = size;
        b.data.baseProperties.cost = Res(Resource.Type.Money, cost);
        b.data.baseProperties.onPress = onPress;
        b.data.baseProperties.onBuild = onBuild;
        b.data.baseProperties.time = time;
        return b;
    }

    /// <summary>
    /// Builds a hidden info board. Both info boards share the resource provider and its row
    /// template as elementRecord.
    /// </summary>
    static GUIInfo Info(string name, GameObject parent, GUIResource provider)
    {
        GameObject board = Board(name, parent);
        var info = board.AddComponent<GUIInfo>();
        info.resourceProvider = provider;
        info.elementRecord = provider.elementTemplate;
        info.name = Label("Name", board, "");
        info.icon = UI("Icon", board, typeof(Image)).GetComponent<Image>();
        info.costs = UI("Cost", board);
        info.provides = UI("OnPress", board);
        Text onBuildTitle = Label("OnBuildTitle", board, "On build:");
        // EnableIfHasChildren targets the "On build:" title, so the title goes with the on-build
        // rows under it.
        info.providesOnBuild = UI("OnBuild", board, typeof(EnableIfHasChildren));
        info.providesOnBuild.GetComponent<EnableIfHasChildren>().targets = new[] { onBuildTitle.gameObject };
        // The close button is named after its board, CloseInfo or CloseBuildInfo, so the click
        // command can tell the two apart.
        Button("Close" + name, board, () => board.SetActive(false));
        return info;
    }

    static void Level()
    {
        // The camera object also carries SmoothMove, MoveOnInput and SelfScreen.
        GameObject view = Make("Camera", null, typeof(Camera), typeof(SmoothMove), typeof(MoveOnInput), typeof(SelfScreen));
        // Placed 30 units up and turned 90 degrees about x, it looks straight down on the ground
        // plane.
        view.transform.position = new Vector3(0, 30, 0);
        view.transform.rotation = Quaternion.Euler(90, 0, 0);
        var camera = view.GetComponent<Camera>();
        camera.orthographicSize = 20;
        // The rect is 40 by 40, centred on the origin, running from -20 to 20 on both axes.
        view.GetComponent<SmoothMove>().moveInside = new Rect(-20, -20, 40, 40);
        view.GetComponent<MoveOnInput>().sensitivity = 10;
        // Here the AudioListener goes on the camera.
        SoundProvider sounds = Sounds(view);

        // The HUD's binders are made before GameController, so they start first, as the scene's
        // script order has it.
        GameObject canvas = UI("Canvas", null);
        GameObject hud = UI("HUD", canvas);
        var changers = new List<PropertyChanger>();
        // There is one text label per Resource.Type, named after the type: Money, Gold, Happiness
        // and Level. Each has a ResourceBinder that writes into its text.
        foreach (Resource.Type type in Enum.GetValues(typeof(Resource.Type)))
        {
            Text text = Label(type.ToString(), hud, "");
            var binder = text.gameObject.AddComponent<ResourceBinder>();
            binder.type = type;
            binder.property = Prop(text, "text");
            changers.Add(binder);
        }
        // The Relation slider's PropertyChanger writes its property, named Relation, into the
        // slider's value.
        var relation = UI("Relation", hud, typeof(Slider), typeof(PropertyChanger)).GetComponent<PropertyChanger>();
        relation.propertyName = "Relation";
        relation.property = Prop(relation.GetComponent<Slider>(), "value");
        changers.Add(relation);

        // BuildingMaker and InternalMaterials share the controller object. The darker and
        // highlighted materials set below are the ones BrightBuilding.Green picks between.
        GameObject controller = Make("GameController", null, typeof(GameController), typeof(BuildingMaker), typeof(InternalMaterials));
        var game = controller.GetComponent<GameController>();
        // Each changer gets its source only here, because GameController has to exist first, while
        // the changers themselves had to be made earlier.
        foreach (PropertyChanger changer in changers)
            changer.e = new SubscribablePropertyCollectionHolder { Source = game };
        game.playerResource = new ResourceCollection();
        var materials = controller.GetComponent<InternalMaterials>();
        materials.darker = new Material { name = "darker" };
        materials.highlighted = new Material { name = "highlighted" };
        var none = new ResourceCollection();
        game.library = controller.GetComponent<BuildingMaker>();
        // There are eight kinds. The three road kinds differ only in name, and House alone covers
        // 2 by 2. BuildingInstance.Load looks a kind up by its saved name, so renaming an entry
        // breaks saved games.
        game.library.list = new[]
        {
            Kind("Road", Building.Type.Road, 10, 0, none, none),
            Kind("RoadV", Building.Type.Road, 10, 0, none, none),
            Kind("RoadH", Building.Type.Road, 10, 0, none, none),
            Kind("Market", Building.Type.Market, 200, 20, Res(Resource.Type.Money, 60), Res(Resource.Type.Happiness, 10)),
            Kind("Office", Building.Type.Office, 300, 60, Res(Resource.Type.Gold, 1), none),
            Kind("Factory", Building.Type.Industrial, 400, 40, Res(Resource.Type.Money, 150), none),
            Kind("Park", Building.Type.Decoration, 100, 0, none, Res(Resource.Type.Happiness, 40)),
            Kind("House", Building.Type.House, 300, 30, Res(Resource.Type.Happiness, 30), Res(Resource.Type.Happiness, 30), 2),
        };

        var level = Make("Level", null).AddComponent<LevelController>();
        // The level shares the controller's BuildingMaker, so placing and loading draw from the
        // same list.
        level.grid_size = 2;
        level.library = game.library;
        // Each placed building is made from this template, which carries BuildingInstance and
        // BrightBuilding.
        level.buildingTemplate = Host.Prefab(new GameObject("Building", typeof(BuildingInstance), typeof(BrightBuilding)));
        // With this shift, a building at (4, 0, 6) hangs its timer and popup at (4, 2, 6).
        level.buildingTemplate.GetComponent<BuildingInstance>().shift = new Vector3(0, 2, 0);
        game.level = level;

        // The balloon is decoration that PersistentMove turns at 30 and bobs by 0.5 at speed 2.
        var balloon = Make("Balloon", null, typeof(Renderer), typeof(PersistentMove)).GetComponent<PersistentMove>();
        balloon.transform.position = new Vector3(6, 3, 6);
        balloon.rotationSpeed = 30;
        balloon.bobbingSpeed = 2;
        balloon.bobbingHeight = 0.5f;

        // The GUIController lives on the canvas. Setting game.gui is what lets the tap command
        // work in this scene.
        var gui = canvas.AddComponent<GUIController>();
        game.gui = gui;
        gui.soundProvider = sounds;
        gui.activeCamera = camera;
        UI("Ground", canvas, typeof(DebugClickEvent));

        // Escape on the canvas calls the same GoMenu as the HUD's Menu button.
        var keys = canvas.AddComponent<KeyPressEvent>();
        keys.key = KeyCode.Escape;
        keys.action = Event(game.GoMenu);

        GameObject resources = UI("Resources", canvas);
        var provider = resources.AddComponent<GUIResource>();
        // Enum.GetNames keeps declaration order, so the sprites line up with Resource.Type. The
        // hidden Row board with an Icon and a Count is the template for each resource row.
        provider.icons = Enum.GetNames(typeof(Resource.Type)).Select(n => new Sprite { name = n }).ToArray();
        provider.container = resources;
        provider.elementTemplate = Board("Row", resources);
        UI("Icon", provider.elementTemplate, typeof(Image));
        Label("Count", provider.elementTemplate, "");

        GameObject timerBoard = Board("Timer", canvas);
        var timer = timerBoard.AddComponent<GUITimer>();
        timer.label = Label("Time", timerBoard, "");
        timer.slider = UI("Progress", timerBoard, typeof(Slider)).GetComponent<Slider>();
        // TimerBoost gets no listener here; BuildingInstance.ShowTimer adds one to each timer it
        // is shown.
        timer.upgrade = Button("TimerBoost", timerBoard, null);
        gui.timerBoard = timerBoard;

        Text ready = Label("Ready", canvas, "Ready!");
        ready.gameObject.SetActive(false);
        gui.readyPopup = ready.gameObject.AddComponent<GUIPopup>();
        // The binder copies UpdateParameter's Value into the popup's localScale.
        Bind(ready.gameObject, ready.gameObject.AddComponent<UpdateParameter>(), "Value", ready.transform, "localScale");

        Text arrow = Label("Arrow", canvas, "V");
        arrow.gameObject.SetActive(false);
        gui.selectArrow = arrow.gameObject.AddComponent<GUIPopup>();

        gui.infoBoard = Info("Info", canvas, provider).gameObject;
        GUIInfo buildInfo = Info("BuildInfo", canvas, provider);
        // Only the build info board gets a commit button, named Build.
        buildInfo.commit = Button("Build", buildInfo.gameObject, null);
        gui.buildInfoBoard = buildInfo.gameObject;

        GameObject list = Board("List", canvas);
        gui.list = list.AddComponent<GUIBuildingsList>();
        gui.list.Name = Label("Title", list, "");
        gui.list.container = UI("Entries", list, typeof(FitAsChildrenWidth));
        // The entry template is an inactive 120 by 120 button with a GUIInfo. Its Name and Icon
        // are filled in below.
        GameObject entry = UI("Entry", gui.list.container, typeof(Image), typeof(Button), typeof(LayoutElement), typeof(GUIInfo));
        entry.SetActive(false);
        ((RectTransform)entry.transform).sizeDelta = new Vector2(120, 120);
        gui.list.element = entry.GetComponent<GUIInfo>();
        gui.list.element.name = Label("Name", entry, "");
        gui.list.element.icon = UI("Icon", entry, typeof(Image)).GetComponent<Image>();
        // The tabs and a list are never open together, so a tab cannot add to the open list.
        UnityAction showTabs = () => { list.SetActive(false); gui.buildinglist.SetActive(true); };
        Button("CloseList", list, showTabs);

        // The Tabs board is made after the showTabs lambda, which reads gui.buildinglist only when
        // it runs.
        gui.buildinglist = Board("Tabs", canvas);
        for (int i = 0; i < 4; i++)
        {
            // The loop variable is copied so each tab keeps its own index; capturing i directly
            // would give every button 4.
            int tab = i;
            Button("Tab" + i, gui.buildinglist, () => { gui.buildinglist.SetActive(false); gui.ShowBuildingList(tab); });
        }
        // CloseTabs hides both the tabs and the list.
        Button("CloseTabs", gui.buildinglist, () => { gui.buildinglist.SetActive(false); list.SetActive(false); });

        gui.toolbar = Board("Toolbar", canvas);
        // GUIController keeps the Image of each toolbar button rather than the Button. Boost has
        // no listener here.
        gui.toolbarButtonDestroy = Button("Destroy", gui.toolbar, gui.RemoveBuilding).GetComponent<Image>();
        gui.toolbarButtonBoost = Button("Boost", gui.toolbar, null).GetComponent<Image>();
        gui.toolbarButtonInfo = Button("Info", gui.toolbar, gui.ShowInfo).GetComponent<Image>();
        gui.toolbarButtonMove = Button("Move", gui.toolbar, gui.MoveBuilding).GetComponent<Image>();
        gui.toolbarButtonUpgrade = Button("Upgrade", gui.toolbar, gui.Upgrade).GetComponent<Image>();

        gui.confirmbar = Board("Confirm", canvas);
        // Commit only sets CommitBuild; the Commit binder below carries the result to the level.
        Button("Commit", gui.confirmbar, () => gui.CommitBuild = true);
        Button("Cancel", gui.confirmbar, gui.BreakBuild);

        gui.boostConfirm = Board("BoostConfirm", canvas);
        Label("Question", gui.boostConfirm, "Finish now for");
        var price = UI("Price", gui.boostConfirm, typeof(GUIResourceDisplay)).GetComponent<GUIResourceDisplay>();
        // The price shown is StaticGameSettings.BoostCost, the same amount
        // BuildingInstance.BoostUpgrade requests.
        price.resource = StaticGameSettings.BoostCost;
        price.resourceProvider = provider;
        Button("Yes", gui.boostConfirm, () => { gui.BoostUpgrade(); gui.boostConfirm.SetActive(false); });
        Button("No", gui.boostConfirm, () => gui.boostConfirm.SetActive(false));

        // The build bar is made with UI, not Board, so it is active from the start. Its Shop
        // button opens the tabs.
        gui.buildbar = UI("BuildBar", canvas);
        Button("Shop", gui.buildbar, showTabs);
        Button("Road", gui.buildbar, gui.BuildRoad);
        Button("RoadV", gui.buildbar, gui.BuildRoadV);
        Button("RoadH", gui.buildbar, gui.BuildRoadH);

        gui.notEnoughBoard = Board("NotEnough", canvas);
        Label("Message", gui.notEnoughBoard, "Not enough resources");
        // Each close button calls ShowAd with its own value: 0.3 here, 0.5 for level-up and 0.2
        // for the exchange.
        Button("CloseNotEnough", gui.notEnoughBoard, () => { gui.notEnoughBoard.SetActive(false); game.ShowAd(0.3f); });

        GameObject levelUp = Board("LevelUp", canvas);
        gui.levelUpBoard = levelUp.AddComponent<GUILevelUpBoard>();
        gui.levelUpBoard.Level = Label("NewLevel", levelUp, "");
        gui.levelUpBoard.MoneyHolder = UI("Award", levelUp);
        gui.levelUpBoard.resourceProvider = provider;
        // The level-up board carries a TimeStopper and plays sound 3 each time it is enabled.
        levelUp.AddComponent<TimeStopper>();
        levelUp.AddComponent<EventOnState>().onEnable = Event(() => sounds.PlaySound(3));
        Button("CloseLevelUp", levelUp, () => { levelUp.SetActive(false); game.ShowAd(0.5f); });

        GameObject exchange = Board("ExchangeMenu", canvas);
        var deals = exchange.AddComponent<GUIExchangeMenu>();
        deals.resourceProvider = provider;
        deals.container = UI("Deals", exchange);
        // The Deal board is the hidden template for each exchange entry. Its Trade button starts
        // with no listener.
        GameObject deal = Board("Deal", deals.container);
        deals.element = deal.AddComponent<GUIExchangeElement>();
        deals.element.cost = UI("Pay", deal);
        deals.element.gain = UI("Get", deal);
        deals.element.button = Button("Trade", deal, null);
        Button("CloseExchange", exchange, () => { exchange.SetActive(false); game.ShowAd(0.2f); });

        Button("Exchange", hud, () => exchange.SetActive(true));
        // Both reward buttons carry DisableIfNoAds.
        Button("GoldReward", hud, gui.ShowGoldReward).gameObject.AddComponent<DisableIfNoAds>();
        Button("MoneyReward", hud, gui.ShowMoneyReward).gameObject.AddComponent<DisableIfNoAds>();
        Button("Menu", hud, game.GoMenu);
        Button("Sound", hud, () => game.SoundsEnabled = !game.SoundsEnabled);

        var cancelSound = UI("CancelSound", canvas, typeof(PropertyEvent)).GetComponent<PropertyEvent>();
        cancelSound.action = Event(() => sounds.PlaySound(2));
        // StopBuild feeds two binders: this one, which plays the cancel sound, and the level's
        // Stop binding below.
        Bind(cancelSound.gameObject, gui, "StopBuild", cancelSound, "Event");

        // Bindings is a root object that only carries the binders joining GUIController,
        // LevelController, GameController and SoundProvider.
        GameObject bindings = Make("Bindings", null);
        Bind(bindings, gui, "LastTapPosition", level, "ClickPosition");
        Bind(bindings, gui, "Commit", level, "Commited");
        Bind(bindings, gui, "SelectedBuilding", level, "BeginBuild");
        Bind(bindings, gui, "StopBuild", level, "Stop");
        Bind(bindings, gui, "SignalRemoveBuilding", level, "SlotRemoveBuilding");
        Bind(bindings, gui, "SignalMoveBuilding", level, "SlotMoveBuilding");
        // These two run the other way, from the level back into GUIController.
        Bind(bindings, level, "SelectedBuilding", gui, "SelectBuilding");
        Bind(bindings, level, "CommitSuccesfull", gui, "Commited");
        Bind(bindings, game, "SoundsOn", sounds, "SoundChanged");
    }
}
