// The example host: plays Unity's part for the game's scripts on the stand-ins. It builds the
// scenes "Start" and "Level1" to "Level10" as the scene files would, steps frames of 1/60 s, takes
// the player's input as typed lines and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Built once in MakeAssets and handed to each scene as it is built, so Show reads the same
    /// texture and materials whichever level is loaded, and a colour set in one level is still
    /// there in the next.
    /// </summary>
    static Texture2D art;
    static Material background, font;
    /// <summary>
    /// Four lists of two materials each, one list for each MaterialHandler list field that
    /// LevelScene fills.
    /// </summary>
    static List<Material>[] materials;
    /// <summary>
    /// Prefabs made in MakeAssets while Engine.building is false, so their components are not live:
    /// they get no Awake, Start or Update until something instantiates them.
    /// </summary>
    static Transform levelButton, scorePopUp;
    // What the commands reach in the loaded level, by name.
    static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    /// <summary>
    /// Each slider or toggle under its command name: the transform is checked by Answers, and the
    /// setter takes the typed number.
    /// </summary>
    static readonly Dictionary<string, (Transform at, Action<float> set)> controls = new Dictionary<string, (Transform, Action<float>)>();
    /// <summary>
    /// Boards under their command name, for the hit command and for the lines that Show prints.
    /// </summary>
    static readonly Dictionary<string, Transform> boards = new Dictionary<string, Transform>();
    /// <summary>
    /// Screen point of the last touch, move or tap; release reuses it, so a release ends where the
    /// finger last was.
    /// </summary>
    static Vector2 finger;

    public static void Main(string[] args)
    {
        // With no argument, PlayerPrefs are kept in prefs.txt in the working directory and carry
        // over between runs.
        Boot(args.Length > 0 ? args[0] : "prefs.txt");
        // Reads until the end of input, and writes each line's output before the next line is
        // read.
        for (string line; (line = Console.ReadLine()) != null;)
            Console.Write(Run(line));
    }

    /// <summary>Starts the game as the phone does; PlayerPrefs are kept in prefsFile, or only in memory when it is null.</summary>
    public static void Boot(string prefsFile)
    {
        // Drops the objects, scenes, services and prefs of any earlier Boot, so Boot can run again
        // in the same process; the static sign-in flag on PlayUserHandler is outside Engine and is
        // cleared on the next line.
        Engine.Reset();
        PlayUserHandler.isSignedIn = false;
        // Must come after Engine.Reset, which switches PlayerPrefs to memory only and clears them.
        PlayerPrefs.UseFile(prefsFile);
        // Made before any scene is built, so the prefabs stay out of the live objects.
        MakeAssets();
        // Scenes are looked up by name when a load is pending; Level1 to Level10 all use the same
        // LevelScene builder.
        Engine.scenes.Add(("Start", StartScene));
        for (int i = 1; i <= 10; i++)
            Engine.scenes.Add(("Level" + i, LevelScene));
        SceneManager.LoadScene("Start");
        // Step runs at least one frame and keeps going while Engine.Loading, so Boot returns with
        // the Start scene built and its scripts awakened and started.
        Step(1);
    }

    // Frames, then those that a scene load needs.
    static void Step(int frames)
    {
        // Runs at least one frame, even for 0 or a negative count, and keeps running frames while
        // a scene load requested during a frame is still pending. Example: wait 0.5 gives 30
        // frames, or more if a load starts during them.
        for (int i = 0; i < Math.Max(1, frames) || Engine.Loading; i++)
            Engine.Frame();
    }

    static void MakeAssets()
    {
        // Blank placeholder art: one mid-grey colour.
        art = new Texture2D(2, 2);
        art.SetPixels(Enumerable.Repeat(new Color(0.5f, 0.5f, 0.5f), 4).ToArray());
        background = new Material();
        font = new Material();
        materials = Enumerable.Range(0, 4).Select(i => new List<Material> { new Material(), new Material() }).ToArray();

        // Level button prefab: child 0 is Text with Label under it, and children 1 to 3 are the
        // stars, hidden at first; Show and the click level command depend on this layout.
        GameObject button = Make("LevelButton", null);
        button.AddComponent<Button>();
        Make("Label", Make("Text", button.transform).transform).AddComponent<TextMeshProUGUI>();
        for (int i = 0; i < 3; i++)
            Make("Star", button.transform).AddComponent<Image>().enabled = false;
        levelButton = button.transform;

        // Score pop-up prefab whose label is child 0, which is where Show reads its text.
        GameObject popUp = Make("ScorePopUp", null);
        popUp.AddComponent<ScorePopUp>();
        Make("Label", popUp.transform).AddComponent<TextMeshProUGUI>();
        scorePopUp = popUp.transform;
    }

    /// <summary>
    /// Every object gets a RectTransform, so the casts to RectTransform in LevelScene hold for any
    /// object made here.
    /// </summary>
    static GameObject Make(string name, Transform parent, string tag = "Untagged")
    {
        GameObject made = new GameObject(name, typeof(RectTransform)) { tag = tag };
        // A null parent leaves the object at the root.
        made.transform.SetParent(parent);
        return made;
    }

    static void StartScene()
    {
        // Only the ads, database and user handlers; the level scenes reach them through their
        // static instance fields.
        GameObject kept = Make("Persistent", null);
        kept.AddComponent<AdsHandler>();
        kept.AddComponent<DatabaseHandler>();
        UserHandler user = kept.AddComponent<UserHandler>();
        user.sliderTexture = art;
        user.gameBackgroundMaterial = background;
    }

    static void LevelScene()
    {
        // Cleared at each level build, so the commands never reach objects of the level that was
        // unloaded.
        buttons.Clear();
        controls.Clear();
        boards.Clear();
        // Camera.main is found by this tag, and every screen position that Show prints goes
        // through this camera.
        GameObject camera = Make("Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<MainCamera>();

        GameObject game = Make("Game", null);
        game.AddComponent<GameHandler>();
        GameUIHandler ui = game.AddComponent<GameUIHandler>();
        game.AddComponent<PlayerHandler>();
        MaterialHandler colours = game.AddComponent<MaterialHandler>();
        // Four colours, one for each material list below.
        colours.colorList = new[] { new Color(0.9f, 0.9f, 0.9f), new Color(0.1f, 0.1f, 0.1f), new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f) };
        colours.materialList0 = materials[0];
        colours.materialList1 = materials[1];
        colours.materialList2 = materials[2];
        colours.materialList3 = materials[3];

        Transform canvas = Make("Canvas", null).transform;
        Message message = game.AddComponent<Message>();
        message.panel = (RectTransform)Make("MessagePanel", canvas).transform;
        // Width 1440 is the screen width; the height starts at 0 and is printed by Show.
        message.panel.sizeDelta = new Vector2(1440, 0);
        message.label = Make("Label", message.panel).AddComponent<TextMeshProUGUI>();
        // Starts hidden, so Show prints message none until something enables the label.
        message.label.enabled = false;
        ui.labelDegreeChange = Make("Degrees", canvas).AddComponent<TextMeshProUGUI>();

        GameObject menuObject = Make("Menu", canvas);
        menuObject.AddComponent<EventSystem>();
        MainMenu menu = menuObject.AddComponent<MainMenu>();
        menu.m_Raycaster = menuObject.AddComponent<GraphicRaycaster>();
        ScrollViewLevel levels = menuObject.AddComponent<ScrollViewLevel>();
        PlayUserHandler play = menuObject.AddComponent<PlayUserHandler>();
        GameObject panel = Make("MenuPanel", menuObject.transform);
        menu.rectMenu = (RectTransform)panel.transform;
        // Centred on the 1440 x 2560 screen: integer halves give (720, 1280).
        menu.rectMenu.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        menu.rectMenu.sizeDelta = new Vector2(-1, 1500);
        Image menuImage = panel.AddComponent<Image>();
        // The menu panel starts with interactable false, so every button placed on it below is
        // refused by Answers until that group turns interactable.
        menu.groupMainMenu = Group(panel);
        menu.scrollRect = panel.AddComponent<ScrollRect>();
        menu.labelStarCount = Make("StarCount", panel.transform).AddComponent<TextMeshProUGUI>();
        // Show and click level read the level buttons as the children of Content.
        levels.rectContentLevel = (RectTransform)Make("Content", panel.transform).transform;
        levels.prefabLevelButton = levelButton;

        ui.groupSettings = Group(Make("Settings", canvas));
        ui.groupInfo = Group(Make("Info", canvas));
        ui.groupShop = Group(Make("Shop", canvas));
        ui.groupQuitApplication = Group(Make("Quit", canvas));
        ui.groupShopConfirmation = Group(Make("ShopConfirmation", canvas));
        // menu, play and reset hang on the canvas, which has no CanvasGroup, so they always
        // answer.
        Click("menu", canvas, menu.ButtonMainMenuPressed);
        Click("play", canvas, ui.ButtonPlayPressed);
        Click("reset", canvas, ui.ButtonResetPressed);
        Click("back", panel.transform, ui.ButtonBackPressed);
        Click("settings", panel.transform, () => ui.OpenGroup(ui.groupSettings));
        Click("info", panel.transform, () => ui.OpenGroup(ui.groupInfo));
        Click("shop", panel.transform, () => ui.OpenGroup(ui.groupShop));
        Click("quit", panel.transform, () => ui.OpenGroup(ui.groupQuitApplication));
        // confirm lies inside the shop panel, so it answers only after the shop has been opened.
        Click("confirm", ui.groupShop.transform, () => ui.OpenGroup(ui.groupShopConfirmation));
        Click("signin", panel.transform, play.ButtonSignInPressed);

        // The settings scripts sit on the settings panel, and every slider, toggle and button
        // below is a child of it, so they answer only while settings is open.
        GameObject settings = ui.groupSettings.gameObject;
        Transform at = settings.transform;
        SetBackgroundColor backgroundColor = settings.AddComponent<SetBackgroundColor>();
        backgroundColor.gameBackgroundMaterial = background;
        backgroundColor.sliderTexture = art;
        // Both background sliders call the same handler, which is not told which one moved.
        backgroundColor.colorSlider = Slider("background", at, backgroundColor.SliderHasMoved);
        backgroundColor.blackSlider = Slider("brightness", at, backgroundColor.SliderHasMoved);
        SetTextColor textColor = settings.AddComponent<SetTextColor>();
        textColor.text = Make("Title", at).AddComponent<TextMeshProUGUI>();
        textColor.text.fontSharedMaterial = font;
        textColor.sliderBackground = Make("Gradient", at).AddComponent<Image>();
        textColor.sliderBackground.sprite = new Sprite { texture = art };
        textColor.images.Add(menuImage);
        textColor.colorSlider = Slider("textcolor", at, textColor.SliderHasMoved);
        textColor.blackSlider = Slider("textblack", at, textColor.SliderHasMoved);
        Click("textreset", at, textColor.Reset);
        SetSensitivity sensitivity = settings.AddComponent<SetSensitivity>();
        sensitivity.slider = Slider("sensitivity", at, sensitivity.SliderHasMoved);
        SetSimulationSpeed speed = settings.AddComponent<SetSimulationSpeed>();
        speed.slider = Slider("speed", at, speed.SliderHasMoved);
        SetSound sound = settings.AddComponent<SetSound>();
        sound.toggle = Toggle("sound", at, sound.OnValueChanged);
        SetTrail trail = settings.AddComponent<SetTrail>();
        trail.toggle = Toggle("trail", at, trail.OnValueChanged);
        SetAntiAliasing antiAliasing = settings.AddComponent<SetAntiAliasing>();
        antiAliasing.toggle = Toggle("antialiasing", at, antiAliasing.OnValueChanged);

        // The boards, 533 screen pixels to the unit: one turns, one spins on a hinge and is
        // touched through a larger child, and one slides along its rail, turned upright.
        GameObject rotator = Board("rotator", "RotatorBoard", 0, 1.2f, 0);
        rotator.AddComponent<RotatorBoard>();
        rotator.AddComponent<SphereCollider>().radius = 0.3f;
        // The spin board has no collider of its own; Physics.Raycast can only return its
        // LargerTouch child, radius 0.35, which sits at the same point.
        GameObject spin = Board("spin", "SpinBoard", 0, -1.2f, 0);
        spin.AddComponent<RotatorBoard>();
        spin.AddComponent<HingeJoint>();
        GameObject touch = Make("Touch", spin.transform, "LargerTouch");
        // A parent does not carry its children here, so the child is put on the board's position
        // explicitly.
        touch.transform.position = spin.transform.position;
        touch.AddComponent<SphereCollider>().radius = 0.35f;
        // Turned 90 degrees about z, so its local right points along world +y.
        GameObject slider = Board("slider", "SliderBoard", 0.7f, 0, 90);
        slider.AddComponent<SliderBoard>();
        slider.AddComponent<SphereCollider>().radius = 0.2f;
    }

    // A panel that starts hidden, as the scene has it.
    static CanvasGroup Group(GameObject panel)
    {
        CanvasGroup group = panel.AddComponent<CanvasGroup>();
        // Show lists a panel only when its alpha is 1, so 0 keeps it out of the printout.
        group.alpha = 0;
        // interactable false makes Answers refuse every control on this panel or under it.
        group.interactable = group.blocksRaycasts = false;
        return group;
    }

    static void Click(string name, Transform parent, UnityAction onClick)
    {
        // One button per name; a second Click with the same name would take the name over from the
        // first.
        buttons[name] = Make(name, parent).AddComponent<Button>();
        buttons[name].onClick.AddListener(onClick);
    }

    static Slider Slider(string name, Transform parent, UnityAction onChange)
    {
        Slider slider = Make(name, parent).AddComponent<Slider>();
        // The float the slider sends is dropped, and the handler is called without it.
        slider.onValueChanged.AddListener(value => onChange());
        controls[name] = (slider.transform, value => slider.value = value);
        return slider;
    }

    static Toggle Toggle(string name, Transform parent, UnityAction onChange)
    {
        Toggle toggle = Make(name, parent).AddComponent<Toggle>();
        toggle.onValueChanged.AddListener(value => onChange());
        // set with 0 turns the toggle off; any other number, 0.5 or -1 included, turns it on.
        controls[name] = (toggle.transform, value => toggle.isOn = value != 0);
        return toggle;
    }

    static GameObject Board(string name, string tag, float x, float y, float degrees)
    {
        GameObject board = Make(name, null, tag);
        board.transform.position = new Vector3(x, y, 0);
        board.transform.rotation = Quaternion.Euler(0, 0, degrees);
        // Each board gets an Element that points at the pop-up prefab; the hit command calls its
        // BallHit.
        board.AddComponent<Element>().prefabScorePopUp = scorePopUp;
        boards[name] = board.transform;
        return board;
    }

    // A control answers only while every panel it lies on is interactable.
    static bool Answers(Transform control)
    {
        // Walks up to the root; an object without a CanvasGroup counts as interactable, so only a
        // group whose interactable is false stops a control.
        return control == null || ((control.GetComponent<CanvasGroup>()?.interactable ?? true) && Answers(control.parent));
    }

    static void Touch(TouchPhase phase, int taps = 1)
    {
        // The touch lasts one frame: Frame clears Input.touches after Update and the coroutines
        // have run.
        Input.touches.Add(new Touch { position = finger, phase = phase, tapCount = taps });
        Step(1);
    }

    /// <summary>Runs one line of the player's input and returns what it prints.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so extra spaces between words do no harm.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parsed in the invariant culture, so a decimal point is always a dot.
        Func<int, float> number = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        // Word i as a count, or 1 when the line ends before it: tap 100 200 gives 1, tap 100 200 2
        // gives 2.
        Func<int, int> count = i => w.Length > i ? int.Parse(w[i]) : 1;
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "touch":
                case "move":
                case "tap":
                    // The point is kept in finger for a later release.
                    finger = new Vector2(number(1), number(2));
                    int taps = count(3);
                    // The tap count is used only by the Ended touch; the Began or Moved touch
                    // always has a count of 1.
                    Touch(w[0] == "move" ? TouchPhase.Moved : TouchPhase.Began);
                    if (w[0] == "tap")
                        Touch(TouchPhase.Ended, taps);
                    break;
                case "release":
                    Touch(TouchPhase.Ended, count(1));
                    break;
                // A key line without a second word throws IndexOutOfRangeException and gives
                // cannot read; any other key name falls to unknown command.
                case "key" when w[1] == "escape":
                    Input.keysDown.Add(KeyCode.Escape);
                    Step(1);
                    break;
                case "click":
                    // click level 3 presses the third child of Content; level 0 or a number past
                    // the last button throws ArgumentOutOfRangeException and gives cannot read.
                    Button button = w[1] == "level" ? ScrollViewLevel.instance.rectContentLevel.GetChild(int.Parse(w[2]) - 1).GetComponent<Button>() : buttons[w[1]];
                    // Only interactable counts; alpha plays no part in whether a control answers.
                    if (!Answers(button.transform))
                        return "that is not on the screen\n";
                    // Invoke calls the listeners directly; the Step afterwards lets Update, any
                    // continuations and any pending load run.
                    button.onClick.Invoke();
                    Step(1);
                    break;
                case "set":
                    (Transform at, Action<float> set) control = controls[w[1]];
                    float value = number(2);
                    if (!Answers(control.at))
                        return "that is not on the screen\n";
                    control.set(value);
                    Step(1);
                    break;
                case "hit":
                case "goal":
                    // An unknown board name throws KeyNotFoundException here, before the running
                    // check, and gives cannot read.
                    Transform board = w[0] == "hit" ? boards[w[1]] : null;
                    // Hits and goals count only while levelRunning is set, which the play button
                    // does.
                    if (!GameHandler.instance.levelRunning)
                        return "the ball is not dropped\n";
                    if (board == null)
                        GameHandler.instance.FinishLevel();
                    else
                        board.GetComponent<Element>().BallHit(board.position);
                    Step(1);
                    break;
                case "wait":
                    // 60 frames for each second typed: wait 1 is 60 frames and wait 0.5 is 30; the
                    // time scale changes deltaTime, not the number of frames.
                    Step((int)Math.Round(number(1) * 60));
                    break;
                case "show":
                    // One frame first, so the printout follows the effects of the last input.
                    Step(1);
                    return Show();
                default:
                    return "unknown command: " + line.Trim() + "\n";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentOutOfRangeException || e is FormatException || e is KeyNotFoundException)
        {
            return "cannot read: " + line.Trim() + "\n";
        }
        return "";
    }

    /// <summary>
    /// Up to two decimals, no trailing zeros, with a dot: 1.0 prints 1, 0.5 prints 0.5 and 0.333
    /// prints 0.33.
    /// </summary>
    static string F(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
    /// <summary>
    /// Only x and y are printed; the depth that screen points carry in z is dropped.
    /// </summary>
    static string At(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ")";
    static string Colour(Color c) => "(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ")";

    /// <summary>What the screen shows, one short line each.</summary>
    public static string Show()
    {
        GameUIHandler ui = GameUIHandler.instance;
        MainMenu menu = MainMenu.instance;
        Message message = Message.instance;
        List<string> lines = new List<string> { "level " + UserHandler.instance.GetCurrentLevel() };
        // The degrees line appears only once the label has some text.
        if (ui.labelDegreeChange.text != "")
            lines.Add("degrees " + ui.labelDegreeChange.text + " at " + At(ui.labelDegreeChange.transform.position));
        lines.Add("message " + (message.label.enabled ? "\"" + message.label.text + "\"" : "none") + ", panel height " + F(message.panel.sizeDelta.y));
        lines.Add("menu " + (menu.open ? "open" : "closed") + ", width " + F(menu.rectMenu.sizeDelta.x) + ", alpha " + F(menu.groupMainMenu.alpha)
            + ", stars " + menu.labelStarCount.text + ", scroll " + F(menu.scrollRect.verticalNormalizedPosition) + ", banner " + (Advertisement.Banner.shown ? "shown" : "hidden"));
        string[] names = { "settings", "info", "shop", "quit", "confirm" };
        CanvasGroup[] groups = { ui.groupSettings, ui.groupInfo, ui.groupShop, ui.groupQuitApplication, ui.groupShopConfirmation };
        // A panel is listed only when its alpha is exactly 1; a partly faded panel is left out,
        // and none is printed when no panel qualifies.
        lines.Add("panels " + string.Join(" ", names.Where((name, i) => groups[i].alpha == 1).DefaultIfEmpty("none")));
        Transform content = ScrollViewLevel.instance.rectContentLevel;
        // Each level button prints as label:stars, where stars counts the enabled images among
        // children 1 to 3; two lit stars give label:2.
        lines.Add("levels " + string.Join(" ", Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i)).Select(b =>
            b.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text + ":" + Enumerable.Range(1, 3).Count(s => b.GetChild(s).GetComponent<Image>().enabled))));
        // For each board: its screen point through the main camera, its z angle from 0 to 360, its
        // world position, and motor on only for a hinge with useMotor set.
        foreach (KeyValuePair<string, Transform> board in boards)
            lines.Add(board.Key + " at " + At(Camera.main.WorldToScreenPoint(board.Value.position)) + ", angle " + F(board.Value.rotation.eulerAngles.z)
                + ", position " + At(board.Value.position) + (board.Value.GetComponent<HingeJoint>()?.useMotor == true ? ", motor on" : ""));
        // Only instantiated pop-ups are found, since the prefab is never live.
        foreach (ScorePopUp popUp in UnityEngine.Object.FindObjectsOfType<ScorePopUp>())
            lines.Add("popup " + popUp.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text + " at " + At(Camera.main.WorldToScreenPoint(popUp.transform.position)));
        // A colour that was never set prints as (0, 0, 0), because GetColor returns the default
        // colour.
        lines.Add("background " + Colour(background.color) + ", text " + Colour(font.GetColor("_FaceColor")));
        lines.Add("time scale " + F(Time.timeScale) + ", " + (PlayUserHandler.isSignedIn ? "signed in" : "not signed in"));
        return string.Join("\n", lines) + "\n";
    }
}
