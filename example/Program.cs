using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The console host: does what the engine and the scene files would do. It loads the menu, turns
/// typed commands into clicks and key presses, runs the frames and prints what changed.
/// </summary>
public static class Program
{
    public static TextWriter output = Console.Out;
    static int logShown;
    static int linksShown;
    static string textShown;
    static string viewShown;
    static RPGTalk shownTalk;
    static Dictionary<GameObject, string> onScreen = new Dictionary<GameObject, string>();
    static HashSet<GameObject> panelsOpen = new HashSet<GameObject>();
    static AudioSource sounds;
    static int soundsShown;

    public static void Main()
    {
        Start();
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Start()
    {
        Engine.Reset();
        shownTalk = null;
        sounds = null;
        logShown = 0;
        linksShown = 0;
        Scenes.Register();
        SceneManager.sceneLoaded = OnSceneLoaded;
        output.WriteLine("Commands: Enter goes on, a number picks a choice, 'click NAME', 'esc', 'look'.");
        SceneManager.LoadScene(0);
        Engine.Settle();
        Report();
    }

    static void OnSceneLoaded(Scene scene)
    {
        // The sounds the scene left played, such as the click that loaded the next one.
        ShowSounds();
        sounds = Camera.main.GetComponent<AudioSource>();
        soundsShown = 0;
        // The last words of the scene left, such as the intro's closing line.
        if (shownTalk != null && shownTalk.textUIObj.GetComponent<Text>().text != textShown)
        {
            output.WriteLine(shownTalk.textUIObj.GetComponent<Text>().text);
        }
        output.WriteLine("== scene " + scene.buildIndex + " loaded ==");
        textShown = null;
        viewShown = null;
        onScreen.Clear();
        panelsOpen.Clear();
        shownTalk = Scenes.talk;
        if (shownTalk != null)
        {
            shownTalk.OnPlayNext += ShowLine;
        }
    }

    static bool CursorFree()
    {
        return Cursor.visible && Cursor.lockState == CursorLockMode.None;
    }

    /// <summary>
    /// The camera's view: the part of its last state after "To", or the courtyard before any.
    /// </summary>
    public static string View()
    {
        string state = Camera.main.GetComponent<Animator>().state;
        int to = state == null ? -1 : state.IndexOf("To");
        return to < 0 ? "Courtyard" : state.Substring(to + 2);
    }

    /// <summary>What can be clicked now: active, interactable buttons in view or on the canvas.</summary>
    public static Dictionary<string, Button> Clickable()
    {
        Dictionary<string, Button> found = new Dictionary<string, Button>(StringComparer.OrdinalIgnoreCase);
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.interactable && Visible(button.gameObject))
            {
                found[Label(button.gameObject)] = button;
            }
        }
        return found;
    }

    /// <summary>On the canvas, or in the camera's view and not moved below the stage as the eliminated are.</summary>
    static bool Visible(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (Scenes.views.ContainsKey(t.gameObject))
            {
                return Scenes.views[t.gameObject] == View() && t.position.y > -50;
            }
        }
        return true;
    }

    public static void Command(string line)
    {
        line = line.Trim();
        int choice;
        if (line == "look")
        {
            foreach (KeyValuePair<string, Button> b in Clickable())
            {
                Image image = b.Value.GetComponent<Image>();
                output.WriteLine("  " + b.Key + (image != null && image.sprite != null ? " (" + image.sprite.name + ")" : ""));
            }
            return;
        }
        else if (line == "esc")
        {
            Input.Press(KeyCode.Escape);
        }
        else if (!CursorFree())
        {
            output.WriteLine("(the cursor is locked)");
        }
        else if (line == "")
        {
            Input.Click();
        }
        else if (int.TryParse(line, out choice) && Scenes.talk != null)
        {
            Scenes.talk.Choose(choice - 1);
        }
        else if (line.StartsWith("click "))
        {
            Button button;
            if (Clickable().TryGetValue(line.Substring(6).Trim(), out button))
            {
                button.onClick.Invoke();
            }
            else
            {
                output.WriteLine("(nothing to click by that name; 'look' lists what can be clicked)");
            }
        }
        else
        {
            output.WriteLine("Commands: Enter goes on, a number picks a choice, 'click NAME', 'esc', 'look'.");
            return;
        }
        Engine.Settle();
        Report();
    }

    static void ShowLine()
    {
        // The click that brought the line sounds first.
        ShowSounds();
        RPGTalk talk = shownTalk;
        textShown = talk.textUIObj.GetComponent<Text>().text;
        output.WriteLine(talk.speaker + (talk.expression != "" ? " [" + talk.expression + "]" : "") + ": " + textShown);
        for (int i = 0; i < talk.choices.Count; i++)
        {
            output.WriteLine("  " + (i + 1) + ". " + talk.choices[i]);
        }
    }

    static string Label(GameObject go)
    {
        return go.name == "VoteCard" ? go.transform.parent.name + " card" : go.name;
    }

    /// <summary>What an object shows on screen: its text, or its portrait's sprite; null for nothing.</summary>
    static string Shows(GameObject go)
    {
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        if (text != null)
        {
            return "[" + Label(go.name == "Text" ? go.transform.parent.gameObject : go) + "] " + text.text;
        }
        return image != null && image.sprite != null ? "[" + Label(go) + "] (" + image.sprite.name + ")" : null;
    }

    static void ShowSounds()
    {
        for (; sounds != null && soundsShown < sounds.played.Count; soundsShown++)
        {
            output.WriteLine("(sound: " + sounds.played[soundsShown].name + ")");
        }
    }

    static void Report()
    {
        ShowSounds();
        for (; logShown < Debug.log.Count; logShown++)
        {
            output.WriteLine("log: " + Debug.log[logShown]);
        }
        for (; linksShown < Application.openedURLs.Count; linksShown++)
        {
            output.WriteLine("(opens " + Application.openedURLs[linksShown] + ")");
        }
        if (Application.quit)
        {
            output.WriteLine("(the game quits)");
            return;
        }
        string text = shownTalk == null ? null : shownTalk.textUIObj.GetComponent<Text>().text;
        if (text != textShown)
        {
            textShown = text;
            output.WriteLine(text);
        }
        // The other texts and the portraits on screen that changed or came into sight: cards,
        // reactions, the banner, the voters. One that left the screen prints again when back.
        Dictionary<GameObject, string> seen = new Dictionary<GameObject, string>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            string shows = Shows(t.gameObject);
            string was;
            if (shows != null && (shownTalk == null || t.gameObject != shownTalk.textUIObj) && Visible(t.gameObject))
            {
                seen[t.gameObject] = shows;
                if (!onScreen.TryGetValue(t.gameObject, out was) || was != shows)
                {
                    output.WriteLine(shows);
                }
            }
        }
        onScreen = seen;
        foreach (GameObject panel in Scenes.panels)
        {
            bool open = panel.activeInHierarchy;
            if (open ? panelsOpen.Add(panel) : panelsOpen.Remove(panel))
            {
                output.WriteLine("(" + panel.name + (open ? " opens)" : " closes)"));
            }
        }
        if (View() != viewShown)
        {
            viewShown = View();
            output.WriteLine("(view: " + viewShown + ")");
        }
    }
}
