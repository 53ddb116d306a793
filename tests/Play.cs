using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a player does: through the host's scenes and typed commands.
/// </summary>
static class Play
{
    static StringWriter screen;

    /// <summary>Starts the host at the menu, with the game's randomness seeded.</summary>
    public static void Start(int seed = 1)
    {
        Random.InitState(seed);
        screen = new StringWriter();
        Program.output = screen;
        Program.Start();
    }

    /// <summary>Starts the host and loads a scene of it, run until it waits for the player.</summary>
    public static void Scene(int index, int seed = 1)
    {
        Start(seed);
        SceneManager.LoadScene(index);
        Engine.Settle();
    }

    /// <summary>Types the commands and returns what the host printed for them.</summary>
    public static string Type(params string[] commands)
    {
        int from = screen.GetStringBuilder().Length;
        foreach (string c in commands)
        {
            Program.Command(c);
        }
        return screen.ToString().Substring(from);
    }

    /// <summary>Presses Enter until the talk asks a question or ends.</summary>
    public static string Skip()
    {
        string said = "";
        while (Talk.isPlaying && Talk.choices.Count == 0)
        {
            said += Type("");
        }
        return said;
    }

    public static RPGTalk Talk
    {
        get { return Scenes.talk; }
    }

    public static string Line
    {
        get { return Talk.textUIObj.GetComponent<Text>().text; }
    }

    public static GameManager Gm
    {
        get { return Object.FindObjectsOfType<GameManager>()[0]; }
    }

    public static NPC Npc(string name)
    {
        return (NPC)Gm.FindByName(name);
    }

    public static GameObject Find(string name)
    {
        return System.Array.Find(Object.FindObjectsOfType<Transform>(), t => t.name == name).gameObject;
    }

    /// <summary>The day's welcome, read to its menu; then the Elder is left.</summary>
    public static void Day(int seed = 1)
    {
        Scene(2, seed);
        Skip();
        Type("4", "");
    }

    /// <summary>Every rival thinks well of Rowan, and plans again, so no one targets him.</summary>
    public static void Befriend()
    {
        foreach (Character c in Gm.pretenders)
        {
            if (c is NPC && !c.eliminated)
            {
                (c as NPC).affinities[0] = 100;
                (c as NPC).InitialPlan();
            }
        }
    }

    /// <summary>A whole vote: the Elder, a name offered, every card, the result read.</summary>
    public static string Vote(int choice = 1)
    {
        string said = Type("click Elder", "1", "1") + Skip() + Type(choice.ToString());
        foreach (string card in Program.Clickable().Keys)
        {
            said += Type("click " + card);
        }
        return said + Skip();
    }

    /// <summary>Three days, befriending every rival, to the final night's talk.</summary>
    public static string ToFinalNight(int seed = 1)
    {
        Day(seed);
        string said = "";
        for (int day = 1; day <= 3; day++)
        {
            Befriend();
            said += Vote();
        }
        return said;
    }
}
