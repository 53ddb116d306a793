/*
 * Register reads the dialogue text once and maps build indexes 0 to 3 to the four builders in
 * Engine.scenes. Each builder calls MakeCamera first, which empties the shared views, panels and
 * talk, then fills them as it creates objects. Program reads those three after each load: views
 * decides what is visible in the current camera view, panels decides which openings and closings
 * it prints, and talk is the talk whose lines it follows. Buttons go through Wire, so every click
 * plays a sound before its handler.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the four scenes in code, as the engine would load them from the scene files: the objects,
/// their names, components and references, and each button wired to its handler. Sprites and clips
/// are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>Which camera view each world object is seen in; anything else is on the canvas.</summary>
    public static Dictionary<GameObject, string> views = new Dictionary<GameObject, string>();
    /// <summary>The talk of the scene last built.</summary>
    public static RPGTalk talk;
    /// <summary>The panels whose opening and closing the host prints.</summary>
    public static List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// The whole dialogue file, handed to every talk MakeTalk builds; it stays null until Register
    /// has run.
    /// </summary>
    static string dialogue;
    static readonly string[] pretenderNames = { "Rowan", "Adaro", "Borrum", "Elsinore", "Thorn" };

    public static void Register()
    {
        // The file must sit beside the executable; if it is missing, ReadAllText throws here,
        // before any scene is registered.
        dialogue = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Dialogue.txt"));
        Engine.scenes[0] = BuildMenu;
        Engine.scenes[1] = BuildIntro;
        Engine.scenes[2] = BuildGame;
        Engine.scenes[3] = BuildEnding;
    }

    /// <summary>
    /// By default a root object that starts active; passing active false creates it hidden until a
    /// script switches it on.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the new component, not the object, so callers reach the object through .gameObject.
    /// </summary>
    static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>A button that plays ButtonScript's click sound and then runs its handler.</summary>
    static Button Wire(GameObject go, UnityAction handler)
    {
        Button button = go.AddComponent<Button>();
        ButtonScript sound = go.AddComponent<ButtonScript>();
        sound.clickSound = new AudioClip { name = "click" };
        // Listeners run in the order they were added, so the click sound plays before the handler,
        // even when the handler loads another scene.
        button.onClick.AddListener(sound.DoClickSound);
        button.onClick.AddListener(handler);
        return button;
    }

    static Button Wire(string name, UnityAction handler, Transform parent = null, bool active = true)
    {
        return Wire(Make(name, parent, active), handler);
    }

    static void MakeCamera()
    {
        GameObject cam = Make("Main Camera");
        // The tag lets Camera.main find this camera; Program reads its Animator state for the view
        // and its AudioSource for the sounds.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<Animator>();
        cam.AddComponent<AudioSource>();
        // Clears what the previous scene registered, so anything added to views, panels or talk
        // must come after this call.
        views.Clear();
        panels.Clear();
        talk = null;
    }

    static RPGTalk MakeTalk(int variableCount = 6)
    {
        // Sets the shared talk, which Program follows once the scene has loaded.
        talk = Make<RPGTalk>("RPGTalk");
        talk.txtToParse = dialogue;
        talk.variables = new RPGTalkVariable[variableCount];
        // Every slot starts as an empty string, so a variable read before it is set shows no text
        // instead of null.
        for (int i = 0; i < variableCount; i++)
        {
            talk.variables[i] = new RPGTalkVariable { variableValue = "" };
        }
        // The text object starts hidden, with an Indicator child.
        talk.textUIObj = Make("TalkText", null, false);
        talk.textUIObj.AddComponent<Text>();
        Make("Indicator", talk.textUIObj.transform);
        return talk;
    }

    static Transform MakeDots(Transform parent, int count)
    {
        Transform dots = Make("Dots", parent).transform;
        for (int i = 0; i < count; i++)
        {
            // One grey dot per count: 12 for the intro, 5 for the ending.
            Make<Image>("Dot" + i, dots).color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        return dots;
    }

    static void BuildMenu()
    {
        MakeCamera();
        GameObject music = Make("Music");
        music.tag = "Music";
        music.AddComponent<AudioSource>();
        music.AddComponent<DontDestroyOnLoad>();

        GameObject menuObj = Make("Menu");
        menuObj.AddComponent<Animator>();
        MenuScript menu = menuObj.AddComponent<MenuScript>();
        menu.optionsMenu = Make("OptionsMenu", menuObj.transform, false);
        // Registered so the host prints when the options menu opens or closes.
        panels.Add(menu.optionsMenu);

        Wire("New Game", menu.NewGame, menuObj.transform);
        Wire("Options", menu.ToggleOptions, menuObj.transform);
        Wire("Quit", menu.QuitGame, menuObj.transform);
        Wire("Twitter", menu.OpenTwitter, menuObj.transform);
        Wire("Devin", menu.DevinSite, menuObj.transform);
        Wire("Mack", menu.MackSite, menuObj.transform);
        Wire("Meaghan", menu.MeaghanSite, menuObj.transform);
        Wire("Jack", menu.JackSite, menuObj.transform);
        Wire("Alexandra", menu.AlexandraSite, menuObj.transform);
        Wire("Cyrus", menu.CyrusSite, menuObj.transform);
    }

    /// <summary>A hidden portrait with a placeholder sprite of its name.</summary>
    static GameObject Portrait(string name, Transform parent)
    {
        Image image = Make<Image>(name, parent, false);
        // The sprite carries the portrait's name, which the host prints as "[Castle] (Castle)".
        image.sprite = new Sprite { name = name };
        return image.gameObject;
    }

    static void BuildIntro()
    {
        MakeCamera();
        GameObject holder = Make("IntroHolder");
        holder.AddComponent<Animator>();
        IntroScript intro = Make<IntroScript>("Intro", holder.transform);
        MakeDots(intro.transform, 12);
        intro.castle = Portrait("Castle", holder.transform);
        intro.pretenderSprites = new GameObject[pretenderNames.Length];
        for (int i = 0; i < pretenderNames.Length; i++)
        {
            intro.pretenderSprites[i] = Portrait(pretenderNames[i], holder.transform);
        }
        intro.myTalk = MakeTalk();
        // The intro ends either when its talk finishes or when Skip is clicked. Skip has no
        // ancestor in views, so Visible always counts it as on the canvas.
        intro.myTalk.callback = new UnityEvent();
        intro.myTalk.callback.AddListener(intro.EndIntro);
        Wire("Skip", intro.EndIntro);
    }

    static void BuildGame()
    {
        // Made before MakeCamera, which is harmless because the GameManager object is not entered
        // in views or panels.
        GameManager gm = Make<GameManager>("GameManager");
        MakeCamera();
        gm.masterTalk = MakeTalk();

        Transform canvas = Make("Canvas").transform;
        gm.dayCard = Make("DayCard", canvas, false);
        gm.dayCard.AddComponent<Animator>();
        Make<Text>("Number", gm.dayCard.transform).material = new Material { name = "Banner" };
        Make<Animator>("MasterFade", canvas);
        // The pause menu is not in panels; the host shows its "Paused" text only while it is
        // active.
        GameObject pause = Make("PauseMenu", canvas, false);
        Make<Text>("Paused", pause.transform).text = "Paused";
        Wire("Resume", gm.Resume, pause.transform);
        Make("OptionsMenu", canvas, false);
        gm.openPause = new AudioClip { name = "openPause" };
        gm.closePause = new AudioClip { name = "closePause" };

        // Index 0 is the rise and index 1 the fall, matching the amount > 0 ? 0 : 1 choice in
        // NPC.ChangeAffinity.
        gm.affinityReactionObj = new GameObject[] { Make<Reaction>("AffinityUp", canvas, false).gameObject,
            Make<Reaction>("AffinityDown", canvas, false).gameObject };

        gm.charImages = new Sprite[pretenderNames.Length];
        gm.charHolder = Make("CharHolder").transform;
        for (int i = 0; i < pretenderNames.Length; i++)
        {
            gm.charImages[i] = new Sprite { name = pretenderNames[i] };
        }
        // Rowan is a plain Character, not an NPC: it gets no button and no view entry.
        Character rowan = Make<Character>("Rowan", gm.charHolder);
        rowan.myName = "Rowan";
        rowan.gm = gm;
        MakeCharacter<Adaro>(gm, "Adaro", gm.charHolder);
        MakeCharacter<Borrum>(gm, "Borrum", gm.charHolder);
        MakeCharacter<Elsinore>(gm, "Elsinore", gm.charHolder);
        MakeCharacter<Thorn>(gm, "Thorn", gm.charHolder);
        // The Elder sits outside CharHolder but is still seen in the Courtyard view.
        gm.myElder = MakeCharacter<Elder>(gm, "Elder", null);

        gm.voters = new VoteProxy[4];
        gm.eliminateds = new EliminatedProxy[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject voter = Make("Voter" + (i + 1), null, false);
            voter.AddComponent<Image>();
            views[voter] = "Council";
            gm.voters[i] = voter.AddComponent<VoteProxy>();
            gm.voters[i].reactionText = Make<Text>(voter.name + " reaction", voter.transform, false);
            // The card is named VoteCard, so Label shows it as "Voter1 card" and VoteProxy.Awake
            // can find it, and its Text child, by name.
            Wire(MakeCard(voter.transform), gm.voters[i].RevealVote);

            GameObject eliminated = Make("Eliminated" + (i + 1), null, false);
            eliminated.AddComponent<Image>();
            views[eliminated] = "Council";
            gm.eliminateds[i] = eliminated.AddComponent<EliminatedProxy>();
        }
        GameObject playerCard = MakeCard(null);
        // Renamed so Label leaves it as "RowanCard", and its Text child prints as "[RowanCard]
        // ...".
        playerCard.name = "RowanCard";
        playerCard.SetActive(false);
        views[playerCard] = "Council";
        gm.playerCard = playerCard;
        Wire(playerCard, gm.RevealPlayerVote);

        gm.councils = new CouncilProxy[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject seat = Make("Seat" + (i + 1));
            seat.AddComponent<Image>();
            views[seat] = "Balcony";
            gm.councils[i] = seat.AddComponent<CouncilProxy>();
            // The seat click opens that council member's talk; its hidden card reveals the
            // member's vote once shown, as "Seat1 card".
            Wire(seat, gm.councils[i].Talk);
            GameObject card = MakeCard(seat.transform);
            card.SetActive(false);
            Wire(card, gm.councils[i].RevealVote);
        }
        GameObject elderSeat = Make("ElderSeat");
        views[elderSeat] = "Balcony";
        ElderProxy elderProxy = elderSeat.AddComponent<ElderProxy>();
        elderProxy.myElder = gm.myElder;
        Wire(elderSeat, elderProxy.Talk);

        // The rival starts hidden on the Balcony, while the finalist is active from the start but
        // seen only in Chambers.
        gm.rival = Make<Image>("Rival", null, false);
        views[gm.rival.gameObject] = "Balcony";
        gm.finalist = Make<Image>("Finalist");
        views[gm.finalist.gameObject] = "Chambers";

        gm.windSource = Make<AudioSource>("Wind");
        gm.windSource.volume = 0.5f;
        gm.ambientSource = Make<AudioSource>("Ambient");
        gm.ambientSource.volume = 0.5f;
    }

    static T MakeCharacter<T>(GameManager gm, string name, Transform parent) where T : NPC, new()
    {
        GameObject go = Make(name, parent);
        // Every character made here is seen in the Courtyard and is clicked to start its talk.
        views[go] = "Courtyard";
        T npc = go.AddComponent<T>();
        npc.gm = gm;
        npc.myName = name;
        Wire(go, npc.Talk);
        return npc;
    }

    static GameObject MakeCard(Transform parent)
    {
        GameObject card = Make("VoteCard", parent);
        // A child named "Text" takes its label from the card, as Shows does.
        Make<Text>("Text", card.transform);
        return card;
    }

    static void BuildEnding()
    {
        MakeCamera();
        EndingScript ending = Make<EndingScript>("Ending");
        ending.anim = ending.gameObject.AddComponent<Animator>();
        MakeDots(ending.transform, 5);
        ending.winnerImage = Make<Image>("Winner", null, false);
        ending.winnerImage.gameObject.AddComponent<Animator>();
        // This order differs from pretenderNames, with Rowan last, so the sprite indexes here do
        // not match the game scene's indexes.
        string[] names = { "Adaro", "Borrum", "Elsinore", "Thorn", "Rowan" };
        ending.pretenderSprites = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            ending.pretenderSprites[i] = new Sprite { name = names[i] };
        }
        ending.mySquad = Make("Squad", null, false);
        ending.myTalk = MakeTalk();
        // Like Skip, these have no parent in views and so show in every view.
        Wire("Restart", ending.RestartGame);
        Wire("Menu", ending.ExitToMenu);
    }
}

/// <summary>An affinity reaction: the host prints it each time it plays, as it is enabled again.</summary>
public class Reaction : MonoBehaviour
{
    /// <summary>
    /// NPC.ChangeAffinity turns the reaction off and on again, so each change prints its name, such
    /// as "(AffinityUp)".
    /// </summary>
    void OnEnable()
    {
        Program.output.WriteLine("(" + name + ")");
    }
}
