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
    static Dictionary<Text, string> textsShown = new Dictionary<Text, string>();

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
        // The last words of the scene left, such as the intro's closing line.
        if (shownTalk != null && shownTalk.textUIObj.GetComponent<Text>().text != textShown)
        {
            output.WriteLine(shownTalk.textUIObj.GetComponent<Text>().text);
        }
        output.WriteLine("== scene " + scene.buildIndex + " loaded ==");
        textShown = null;
        viewShown = null;
        textsShown.Clear();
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

    static void Report()
    {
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
        // The other texts on screen that changed or came into sight: cards, reactions, the banner.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            string was;
            if ((shownTalk == null || t.gameObject != shownTalk.textUIObj) && Visible(t.gameObject) && (!textsShown.TryGetValue(t, out was) || was != t.text))
            {
                textsShown[t] = t.text;
                output.WriteLine("[" + Label(t.name == "Text" ? t.transform.parent.gameObject : t.gameObject) + "] " + t.text);
            }
        }
        if (View() != viewShown)
        {
            viewShown = View();
            output.WriteLine("(view: " + viewShown + ")");
        }
    }
}
