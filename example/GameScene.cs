// The host's part of the game, doing what a Unity scene would: it builds the objects, prefab
// templates and wiring with blank art (named placeholders), ends the build so Awake runs, runs the
// first frame and turns typed commands into frames, taps, key presses and button clicks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    /// <summary>
    /// Name and cost go together by index; the character loops index characterCosts with
    /// characterNames.Length, so both arrays must keep the same length.
    /// </summary>
    private static readonly string[] characterNames = { "Runner", "Ninja", "Robot", "Astronaut" };
    private static readonly int[] characterCosts = { 0, 10, 25, 50 };
    /// <summary>
    /// Every label made through Label is kept here so Show can print the ones whose objects are
    /// active.
    /// </summary>
    private readonly List<Text> texts = new List<Text>();
    public MenuManager menuManager;
    public GameResetter gameResetter;
    public RunnerMaster runnerMaster;
    public CubeManager cubeManager;
    public CharacterManager characterManager;

    /// <summary>
    /// Create wires every reference before EndBuild runs Awake, because Awake methods read those
    /// references. PlayerCamera's Awake, for one, takes its offset from the runner's position. The
    /// first frame then lets MenuManager's Start open the first menu.
    /// </summary>
    public static GameScene Build()
    {
        GameScene scene = new GameScene();
        scene.Create();
        Engine.EndBuild();
        Engine.Frame();
        return scene;
    }

    private void Create()
    {
        // The menus' Awake looks this object up with GameObject.Find("MenuManager"), so the name
        // must stay exact.
        menuManager = Add<MenuManager>("MenuManager", null);
        cubeManager = Add<CubeManager>("CubeManager", null);
        Child("StartMarker", cubeManager.gameObject);
        cubeManager.cubePrefab = Template("Cube", "Cube", typeof(Cube), typeof(BoxCollider), typeof(MeshRenderer));
        // Both prefabs carry the Cube component; the tag is the only difference so far.
        cubeManager.goalPrefab = Template("Goal", "Goal", typeof(Cube), typeof(BoxCollider), typeof(MeshRenderer));
        // Template already gave the goal one solid BoxCollider; this adds a second one as a 1×3×1
        // trigger.
        BoxCollider goalTrigger = cubeManager.goalPrefab.AddComponent<BoxCollider>();
        goalTrigger.isTrigger = true;
        goalTrigger.size = new Vector3(1f, 3f, 1f);
        cubeManager.cubeMaterial = new Material { name = "CubeMaterial" };

        runnerMaster = Add<RunnerMaster>("Runner", null);
        runnerMaster.gameObject.AddComponent<CharacterController>();
        runnerMaster.gameObject.AddComponent<Animator>();
        // PlayerCamera's Awake reads this position: camera (0, 10, 0) minus runner (0, 0.5, 0)
        // gives the offset (0, 9.5, 0) that its Update keeps.
        runnerMaster.transform.position = new Vector3(0f, 0.5f, 0f);
        // Each sound gets its own AudioSource on the runner, so the four clips can be set or
        // played apart.
        runnerMaster.auHit = Sound(runnerMaster.gameObject, "Hit");
        runnerMaster.auJump = Sound(runnerMaster.gameObject, "Jump");
        runnerMaster.auSteps = Sound(runnerMaster.gameObject, "Steps");
        runnerMaster.auFall = Sound(runnerMaster.gameObject, "Fall");
        runnerMaster.prefabTrail = Template("Trail", "Untagged", typeof(TrailRenderer));
        runnerMaster.physicMaterial = new PhysicMaterial { name = "Runner" };
        runnerMaster.physicMaterialFlight = new PhysicMaterial { name = "Flight" };
        // The runner and the cube manager hold each other, both ways, as do the resetter and both
        // of them below.
        runnerMaster.cubeManager = cubeManager;
        cubeManager.runnerMaster = runnerMaster;

        gameResetter = Add<GameResetter>("GameResetter", null);
        gameResetter.demoMode = true;
        gameResetter.audioSource = gameResetter.gameObject.AddComponent<AudioSource>();
        gameResetter.acCoin = new AudioClip { name = "Coin" };
        gameResetter.acCharacterSelected = new AudioClip { name = "CharacterSelected" };
        gameResetter.acCharacterDenied = new AudioClip { name = "CharacterDenied" };
        gameResetter.acUnlock = new AudioClip { name = "Unlock" };
        gameResetter.acStageClear = new AudioClip { name = "StageClear" };
        gameResetter.runnerMaster = runnerMaster;
        gameResetter.cubeManager = cubeManager;
        runnerMaster.gameResetter = gameResetter;
        cubeManager.gameResetter = gameResetter;

        PlayerCamera playerCamera = Add<PlayerCamera>("MainCamera", null);
        playerCamera.gameObject.AddComponent<Camera>();
        // The tag is set on the live object, not through Template, so this camera is the tagged
        // main camera.
        playerCamera.gameObject.tag = "MainCamera";
        playerCamera.transform.position = new Vector3(0f, 10f, 0f);
        playerCamera.runnerMaster = runnerMaster;
        gameResetter.playerCamera = playerCamera;

        Stats stats = Add<Stats>("Stats", null);
        stats.gameResetter = gameResetter;
        stats.textTurns = Label(stats.gameObject, "TextTurns");
        stats.textStage = Label(stats.gameObject, "TextStage");
        gameResetter.stats = stats;
        gameResetter.statsObject = stats.gameObject;

        GameObject glitter = new GameObject("GlitterManager", typeof(RectTransform), typeof(GlitterManager));
        ((RectTransform)glitter.transform).rect = new Rect(0f, 0f, Screen.width, Screen.height);
        gameResetter.glitterManager = glitter.GetComponent<GlitterManager>();
        gameResetter.glitterManager.prefabGlitter = Template("Glitter", "Untagged", typeof(Image), typeof(Glitter));

        // Two diamond triggers at the scene root: i = 1 gives (1, 0.9, 0) and i = 2 gives (2, 0.9,
        // 0).
        for (int i = 1; i <= 2; i++)
        {
            BoxCollider diamond = Child("Diamond" + i, null, typeof(Diamond), typeof(BoxCollider)).GetComponent<BoxCollider>();
            diamond.isTrigger = true;
            diamond.transform.position = new Vector3(i, 0.9f, 0f);
        }

        characterManager = Add<CharacterManager>("CharacterManager", null);
        characterManager.gameResetter = gameResetter;
        runnerMaster.characterManager = characterManager;
        for (int i = 0; i < characterNames.Length; i++)
        {
            // Each character's info is a child of the CharacterManager object.
            CharacterInfo info = Add<CharacterInfo>("Info" + characterNames[i], characterManager.gameObject);
            info.Name = characterNames[i];
            info.diamondsNeeded = characterCosts[i];
            // Only index 0, Runner at cost 0, starts unlocked; the rest open by their
            // diamondsNeeded.
            info.isUnlocked = i == 0;
            info.prefabCharacter = Character("Character" + characterNames[i]);
            info.spritePreview = new Sprite { name = characterNames[i] };
            // For i = 2 this gives "ios.Robot" and "android.Robot"; the stub's get() returns the
            // android one.
            info.achievementID = new PlatformSpecificEditorString { ios = "ios." + characterNames[i], android = "android." + characterNames[i] };
        }
        // The runner's default prefab is built apart from the four character prefabs.
        runnerMaster.prefabCharacter = Character("CharacterDefault");

        // Menus come last because their wiring needs gameResetter, characterManager and
        // runnerMaster to exist.
        CreateMenus();
    }

    private void CreateMenus()
    {
        MenuMain menuMain = Menu<MenuMain>("MenuMain");
        MenuTutorial menuTutorial = Menu<MenuTutorial>("MenuTutorial");
        MenuCharacter menuCharacter = Menu<MenuCharacter>("MenuCharacter");
        MenuSummary menuSummary = Menu<MenuSummary>("MenuSummary");
        MenuOptions menuOptions = Menu<MenuOptions>("MenuOptions");

        // MenuManager's Start opens firstMenu through ShowMenu on the first frame, so the main
        // menu is the first one shown.
        menuManager.firstMenu = menuMain;
        menuManager.menuMain = menuMain;
        menuManager.menuTutorial = menuTutorial;
        menuManager.menuCharacter = menuCharacter;
        menuManager.gameResetter = gameResetter;
        menuManager.ButtonClickSound = new AudioClip { name = "Click" };
        runnerMaster.menuTutorial = menuTutorial;
        gameResetter.menuSummary = menuSummary;
        characterManager.menuCharacter = menuCharacter;

        menuMain.gameResetter = gameResetter;
        menuMain.menuOptions = menuOptions;
        menuMain.menuMoreGames = Menu<GameEngineMoreGamesMenu>("MenuMoreGames");
        menuMain.clipClick = menuManager.ButtonClickSound;
        menuMain.textNr = Label(menuMain.gameObject, "TextNr");
        Button(menuMain.gameObject, "ButtonPlay", menuMain.PlayClicked);
        Button(menuMain.gameObject, "ButtonOptions", menuMain.OptionsClicked);
        menuMain.buttonMoreGames = Button(menuMain.gameObject, "ButtonMoreGames", menuMain.MoreGamesClicked);

        menuTutorial.gameResetter = gameResetter;
        menuTutorial.textHint = Label(menuTutorial.gameObject, "TextHint");

        menuCharacter.gameResetter = gameResetter;
        menuCharacter.characterManager = characterManager;
        menuCharacter.menuSummary = menuSummary;
        menuCharacter.scrollRect = Add<ScrollRect>("ScrollView", menuCharacter.gameObject);
        GameObject content = Child("Content", menuCharacter.scrollRect.gameObject, typeof(RectTransform));
        menuCharacter.scrollRect.content = (RectTransform)content.transform;
        for (int i = 0; i < characterNames.Length; i++)
        {
            GameObject node = Button(content, "Node" + i, null);
            CharacterNode characterNode = node.AddComponent<CharacterNode>();
            node.GetComponent<Button>().onClick.AddListener(characterNode.Clicked);
            characterNode.labelName = Label(node, "TextName");
            characterNode.labelDiamonds = Label(node, "TextCost");
            characterNode.preview = Add<Image>("Preview", node);
            characterNode.imageLock = Add<Image>("ImageLock", node);
        }
        menuCharacter.bestVal = Label(menuCharacter.gameObject, "TextBest");
        menuCharacter.textDescription = Label(menuCharacter.gameObject, "TextDescription");
        // The description is fixed text, set once at build.
        menuCharacter.textDescription.text = "Unlock characters with your best score or with videos!";
        Button(menuCharacter.gameObject, "ButtonBack", menuCharacter.BackClicked);
        menuCharacter.buttonVideo = Button(menuCharacter.gameObject, "ButtonVideo", menuCharacter.WatchVideoClicked);
        Button(menuCharacter.gameObject, "ButtonGetDiamonds", menuCharacter.GetDiamondsClicked);

        menuSummary.gameResetter = gameResetter;
        menuSummary.characterManager = characterManager;
        menuSummary.titleText = "Game Over";
        Add<Image>("Background", menuSummary.gameObject);
        GameObject backNext = Child("MenuBackNext", menuSummary.gameObject);
        // These two labels are not kept in any field; they are registered only so Show can print
        // them.
        Label(backNext, "Title");
        Label(backNext, "TitleV");
        menuSummary.textScore = Label(menuSummary.gameObject, "TextScore");
        menuSummary.textBest = Label(menuSummary.gameObject, "TextBest");
        Button(menuSummary.gameObject, "ButtonReplay", menuSummary.ReplayClicked);
        Button(menuSummary.gameObject, "ButtonHome", menuSummary.HomeClicked);
        Button(menuSummary.gameObject, "ButtonCharacters", menuSummary.CharactersClicked);

        menuOptions.textColor = Label(menuOptions.gameObject, "TextColor");
        Button(menuOptions.gameObject, "ButtonColor", menuOptions.ColorClicked);
        Button(menuOptions.gameObject, "ButtonBack", menuOptions.BackClicked);
    }

    /// <summary>
    /// With no parent, the object stays at the scene root. Passing false keeps the object's local
    /// transform values as they are when it moves under its parent.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, params Type[] types)
    {
        GameObject child = new GameObject(name, types);
        child.transform.SetParent(parent == null ? null : parent.transform, false);
        return child;
    }

    private static T Add<T>(string name, GameObject parent) where T : Component
    {
        // The object is created with T as its only added type, so GetComponent<T> returns that one
        // component.
        return Child(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// A prefab: an inactive template outside every menu.
    /// </summary>
    private static GameObject Template(string name, string tag, params Type[] types)
    {
        // The tag is set before the object is turned off. An inactive template runs none of its
        // components; clones such as InstantiateCharacter's are switched on separately.
        GameObject template = Child(name, null, types);
        template.tag = tag;
        template.SetActive(false);
        return template;
    }

    private static GameEngineAnimatedCharacter Character(string name)
    {
        // Hips sit at local y 0.5 and Head at 0.5 + 0.7 × 1 = 1.2. Both start kinematic, the state
        // the stub's EnableAnimation returns them to.
        GameObject character = Template(name, "Untagged", typeof(GameEngineAnimatedCharacter));
        string[] bodies = { "Hips", "Head" };
        for (int i = 0; i < bodies.Length; i++)
        {
            GameObject body = Child(bodies[i], character, typeof(Rigidbody), typeof(BoxCollider));
            body.GetComponent<Rigidbody>().isKinematic = true;
            body.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            body.transform.localPosition = new Vector3(0f, 0.5f + 0.7f * i, 0f);
        }
        Child("LeftFoot", character);
        Child("RightFoot", character);
        Child("Body", character, typeof(SkinnedMeshRenderer));
        return character.GetComponent<GameEngineAnimatedCharacter>();
    }

    private static AudioSource Sound(GameObject owner, string clip)
    {
        // A new AudioSource is added for each call, so an owner can carry several.
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        return source;
    }

    private T Menu<T>(string name) where T : Component
    {
        // Every menu gets a ColorAdjuster, because the menus' OnMenuShow fetch it with
        // GetComponent and use it at once; it starts off until MenuManager opens it.
        GameObject menu = Child(name, null, typeof(T), typeof(ColorAdjuster));
        menu.SetActive(false);
        return menu.GetComponent<T>();
    }

    private Text Label(GameObject parent, string name)
    {
        Text text = Add<Text>(name, parent);
        texts.Add(text);
        return text;
    }

    private static GameObject Button(GameObject parent, string name, Action onClick)
    {
        // A null onClick leaves the button with no listener, for callers that add their own later.
        GameObject button = Child(name, parent, typeof(Image), typeof(Button));
        if (onClick != null)
            button.GetComponent<Button>().onClick.AddListener(onClick);
        return button;
    }

    public void Command(string line)
    {
        // Runs of spaces collapse: "frames  30" gives ["frames", "30"], which runs Frames(30). A
        // bad number or key name throws, and Program's loop catches it.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        if (words[0] == "frames" && words.Length == 2)
            Frames(int.Parse(words[1]));
        else if (words[0] == "tap")
            Tap();
        else if (words[0] == "key" && words.Length == 2)
        {
            // The key is queued first, so the frame that follows sees it as pressed.
            Input.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
            Engine.Frame();
        }
        else if (words[0] == "click" && words.Length == 2)
            Click(words[1]);
        else if (words[0] == "show")
            Show();
        else
            Console.WriteLine("commands: frames N, tap, key Escape, click NAME, show");
    }

    public void Frames(int count)
    {
        // The loop stops early once the game asks to quit, so no frames run after it.
        for (int i = 0; i < count && !Application.quitRequested; i++)
            Engine.Frame();
    }

    public void Tap()
    {
        Input.QueueTap();
        Engine.Frame();
    }

    /// <summary>
    /// Clicks the button on the active object of that name, then runs one frame.
    /// </summary>
    public void Click(string name)
    {
        // GameObject.Find sees only active objects, so a button inside a closed menu reports "no
        // button".
        GameObject target = GameObject.Find(name);
        if (target == null || target.GetComponent<Button>() == null)
            Console.WriteLine("no button " + name);
        else
            target.GetComponent<Button>().onClick.Invoke();
        // The frame runs even when no button was found.
        Engine.Frame();
    }

    public void Show()
    {
        Console.WriteLine("menu: " + (menuManager.CurrentMenu == null ? "none" : menuManager.CurrentMenu.name));
        foreach (Text text in texts)
            if (text.gameObject.activeInHierarchy)
                Console.WriteLine("  " + text.name + ": " + text.text);
        // This is null until the runner has touched a cube, hence "none".
        Cube cube = cubeManager.lastTouchedCube;
        Console.WriteLine("turns: " + GameResetter.score + ", stage: " + gameResetter.currentStage + ", runner: " + runnerMaster.transform.position + ", cube turn: " + (cube == null ? "none" : cube.turnDirection.ToString()));
    }
}
