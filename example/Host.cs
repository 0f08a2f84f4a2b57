// The start: plays Unity's part for the scripts in src/. It builds the scene that Unity would load,
// runs the stand-in's frame loop and reads typed commands that stand in for the mouse.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Commands are read until input ends, and each command is answered with one printout; every
/// command that moves or clicks the mouse then runs FewFrames more frames, so the scripts' Start
/// and Update calls have settled before the HUD is read.
/// </summary>
public static class Host
{
    /// <summary>
    /// Twenty frames at the stub's fixed 1/60 s deltaTime is a third of a simulated second.
    /// </summary>
    const int FewFrames = 20;
    const string Usage = "commands: point NAME | mouse X Y | click | scroll N | wait N | show";

    public static void Main()
    {
        NewGame();
        Console.WriteLine(Usage);
        Console.WriteLine(Hud());
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Run(line));
    }

    public static void NewGame()
    {
        // The builder is kept by Engine, so a SceneManager.LoadScene call from a script rebuilds
        // this same scene at the end of that frame.
        Engine.Load(BuildScene);
        Frames(FewFrames);
    }

    /// <summary>
    /// Runs one typed line and returns what it prints: the HUD, after the board for show.
    /// </summary>
    public static string Run(string line)
    {
        // A blank line leaves command empty, which falls to the default case and returns Usage.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        float n = 0, m = 0;
        // Arguments are checked before anything runs: mouse needs two numbers, scroll and wait
        // need one, and point needs a name. For example, "mouse 10" or "wait x" returns Usage and
        // runs no frame.
        if ((command == "mouse" && (words.Length != 3 || !Number(words[1], out n) || !Number(words[2], out m)))
            || ((command == "scroll" || command == "wait") && (words.Length != 2 || !Number(words[1], out n)))
            || (command == "point" && words.Length != 2))
            return Usage;
        switch (command) {
            case "point":
                GameObject target = GameObject.Find(words[1]);
                // Find skips prefabs and inactive objects, so neither can be pointed at.
                if (!target)
                    return "no object " + words[1] + "\n" + Hud();
                // A board object is pointed at where the camera shows it, a UI object where it is.
                Glide(target.GetComponent<Collider>() ? MainCamera().WorldToScreenPoint(target.transform.position) : target.transform.position);
                break;
            case "mouse":
                Glide(new Vector3(n, m, 0));
                break;
            case "click":
                // Press, one frame, release: Input.down is true only in that frame, so both
                // SendPointerEvents and the scripts' GetMouseButtonDown see the click once.
                Input.SetMouseButton(true);
                Engine.Frame();
                Input.SetMouseButton(false);
                break;
            case "scroll":
                // Engine.Frame clears the delta at its end, so one scroll lasts exactly one frame,
                // and no settling frames follow.
                Input.mouseScrollDelta = new Vector2(0, n);
                Engine.Frame();
                return Hud();
            case "wait":
                // The count is truncated: "wait 2.9" runs 2 frames, and a negative count runs
                // none.
                Frames((int)n);
                return Hud();
            case "show":
                return Show() + Hud();
            default:
                return Usage;
        }
        Frames(FewFrames);
        return Hud();
    }

    static bool Number(string word, out float value)
    {
        // Invariant culture makes "1.5" parse on any locale. Float style allows a sign and an
        // exponent but not thousands separators.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    // The mouse goes there as a hand moves it, a short step a frame, so what it drags keeps up.
    static void Glide(Vector3 to)
    {
        Vector3 from = Input.mousePosition;
        // One step per 40 pixels along the longer axis, rounded up. From the start (960, 540) to
        // (1730, 210), the distance is 770 px, so 770 / 40 = 19.25, which gives 20 steps. A zero
        // move gives 0 steps and runs no frame.
        int steps = (int)Math.Ceiling(Math.Max(Math.Abs(to.x - from.x), Math.Abs(to.y - from.y)) / 40);
        for (int i = 1; i <= steps; i++) {
            // At i == steps the fraction is 1, so the last frame lands exactly on the target.
            Input.mousePosition = from + (to - from) * ((float)i / steps);
            Engine.Frame();
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    static Camera MainCamera()
    {
        return GameObject.Find("Camera").GetComponent<Camera>();
    }

    static string Text(string name)
    {
        // Only the text's first line is shown, which keeps the HUD on a single output line.
        return GameObject.Find(name).GetComponent<Text>().text.Split('\n')[0];
    }

    public static string Hud()
    {
        return string.Join(" | ", Text("HUD_Player"), Text("HUD_Turn"), Text("HUD_Phase"), "CNT" + Text("HUD_CNT"),
            "Win: " + Text("HUD_WinText"), "P1: " + Text("Card_Text_P1"), "P2: " + Text("Card_Text_P2"));
    }

    static string Show()
    {
        string board = string.Concat(UnityEngine.Object.FindObjectsOfType<Card_Script>().Select(c =>
            "  " + c.name + " " + c.Title + (c.IsKillable() ? "" : " unkillable") + (c.IsEnabled() ? "" : " disabled") + "\n"));
        string slots = string.Join(" ", UnityEngine.Object.FindObjectsOfType<EmptyPlace_Script>().Select(e => e.name));
        // Only buttons whose parent's CreateCardInHand reports Visible are listed. The CardButton
        // prefab is not in the scene, so FindObjectsOfType never returns it.
        string hand = string.Join(" ", UnityEngine.Object.FindObjectsOfType<CardButton_Script>()
            .Where(b => b.transform.parent.GetComponent<CreateCardInHand>().Visible).Select(b => b.name));
        return "board:\n" + board + "free slots: " + slots + "\nhand: " + hand + "\ncamera: " + MainCamera().transform.position + "\n";
    }

    /// <summary>
    /// The scene as Unity would load it: its objects in order, the prefabs outside it, the wiring.
    /// </summary>
    static void BuildScene()
    {
        // Prefabs are created outside the scene: Find and FindObjectsOfType never see them, and
        // scripts get copies of them through Instantiate. A reference to another prefab stays
        // pointed at that prefab in each clone.
        GameObject border = Engine.Prefab("Border");
        border.AddComponent<Border_Script>();
        border.AddComponent<Renderer>();
        GameObject emptyPlace = Engine.Prefab("EmptyPlace");
        GameObject newCard = Engine.Prefab("NewCard");
        GameObject card = Engine.Prefab("Card");
        emptyPlace.AddComponent<EmptyPlace_Script>().NewCard = newCard;
        Solid(emptyPlace, 20);
        newCard.AddComponent<NewCard_Script>().Card = card;
        Solid(newCard, 20);
        Card(card, border, emptyPlace);

        GameObject cardButton = Engine.Prefab("CardButton");
        Button button = UiButton(cardButton, 150, 200);
        EventTrigger trigger = cardButton.AddComponent<EventTrigger>();
        CardButton_Script cardButtonScript = cardButton.AddComponent<CardButton_Script>();
        // These listeners target the prefab's CardButton_Script. When the prefab is cloned,
        // UnityEvent.Copy rebinds them to the clone's own script.
        button.onClick.AddListener(cardButtonScript.SelectCard);
        trigger.pointerEnter.AddListener(cardButtonScript.ShowEffect);
        trigger.pointerExit.AddListener(cardButtonScript.HideEffect);
        GameObject hand = Engine.Prefab("Hand");
        CreateCardInHand handScript = hand.AddComponent<CreateCardInHand>();
        handScript.CardButton = button;
        // Clone copies generic lists, so each clone of Hand gets its own list rather than sharing
        // this one.
        handScript.CardInHand = new System.Collections.Generic.List<byte>();
        hand.AddComponent<CanvasGroup>();

        MainScript mainScript = new GameObject("MainScript").AddComponent<MainScript>();
        mainScript.Hand = hand;

        GameObject camera = new GameObject("Camera");
        // The stub Camera maps screen to board from its position alone: at height 100 a pixel is
        // 100 / 1000 = 0.1 board units. The tilt does not change that mapping.
        camera.transform.position = new Vector3(0, 100, 0);
        camera.transform.rotation = Quaternion.Euler(35, 0, 0);
        Camera cameraComponent = camera.AddComponent<Camera>();
        GetViewedObject viewed = camera.AddComponent<GetViewedObject>();
        // The private mainCamera field is filled by reflection, because the script gives no other
        // way to set it.
        typeof(GetViewedObject).GetField("mainCamera", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewed, cameraComponent);
        Camera_Shift shift = camera.AddComponent<Camera_Shift>();

        Transform ui = new GameObject("UI").transform;
        // Only HUD_Color is opaque; the other three images get alpha 0.
        foreach (string name in new[] { "HUD_Color", "HUD_CNI", "Desc_BG_P1", "Desc_BG_P2" })
            Ui(name, ui, 0, 0).AddComponent<Image>().color = new Color(1, 1, 1, name == "HUD_Color" ? 1 : 0);
        foreach (string name in new[] { "HUD_Player", "HUD_Turn", "HUD_Phase", "HUD_CNT", "HUD_WinText", "Card_Text_P1", "Card_Text_P2" })
            Ui(name, ui, 0, 0).AddComponent<Text>();
        GameObject pass = Ui("PASS_BUTTON", ui, 1730, 210);
        UiButton(pass, 160, 60).onClick.AddListener(mainScript.PassTurn);
        // With its Image disabled, SendPointerEvents ignores this button until a script enables
        // the Image.
        pass.GetComponent<Image>().enabled = false;
        GameObject replay = Ui("ReplayButton", ui, 960, 870);
        UiButton(replay, 160, 60).onClick.AddListener(replay.AddComponent<ReplayButton>().OnClickFunc);
        UiButton(Ui("TACTIC_BUTTON", ui, 1730, 870), 160, 60).onClick.AddListener(shift.EnableTacticView);

        // Raycast picks the highest footprint under the point. The 440-wide board at y = -2 is
        // therefore hit only where nothing higher stands.
        Solid(new GameObject("Board"), 440).transform.position = new Vector3(0, -2, 0);
        GameObject source = new GameObject("Source");
        // Source is built like the Card prefab but placed in the scene, with Source_Script added.
        Card(source, border, emptyPlace);
        source.AddComponent<Source_Script>();
    }

    static void Card(GameObject card, GameObject border, GameObject emptyPlace)
    {
        Card_Script script = card.AddComponent<Card_Script>();
        script.Border = border;
        script.EmptyPlace = emptyPlace;
        Solid(card, 20);
    }

    // A board object: drawn, and hit by the camera's raycast over a square of the given side.
    static GameObject Solid(GameObject o, float size)
    {
        o.AddComponent<Renderer>();
        // The footprint spans size / 2 on each side along x and z, so 20 means ±10 around the
        // position.
        o.AddComponent<Collider>().size = size;
        return o;
    }

    static GameObject Ui(string name, Transform ui, float x, float y)
    {
        GameObject o = new GameObject(name);
        // UI positions are screen pixels, because SendPointerEvents compares them directly with
        // the mouse position.
        o.transform.parent = ui;
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    static Button UiButton(GameObject o, float width, float height)
    {
        // The Image size is the button's click area, and Button.image finds this Image.
        o.AddComponent<Image>().size = new Vector2(width, height);
        return o.AddComponent<Button>();
    }
}
