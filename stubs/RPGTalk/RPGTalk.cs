// Stand-in for the RPGTalk dialogue package: a small replacement that plays the blocks of one
// dialogue text (src/Dialogue.txt) line by line, with variables, portraits, questions and choices.
// A block is the lines between "[id-start]" and "[id-end]"; a line is "Speaker: text".
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

[System.Serializable]
public class RPGTalkVariable
{
    public string variableValue;
}

public class RPGTalkCinematicBehaviour : PlayableBehaviour
{
}

public class RPGTalk : MonoBehaviour
{
    /// <summary>The dialogue text the talks are read from.</summary>
    public string txtToParse;
    public RPGTalkVariable[] variables;
    public UnityEvent callback;
    public bool passWithMouse = true;
    public bool scrambleButtons;
    public GameObject textUIObj;
    public int cutscenePosition;
    /// <summary>The names that "@0" and "@1" stand for.</summary>
    public string[] speakerNames = new string[2];
    public string speaker;
    public string expression;
    /// <summary>The choices of the question shown, in the order shown.</summary>
    public List<string> choices = new List<string>();
    public bool isPlaying;

    public event System.Action OnPlayNext;
    public event System.Action<string, int> OnMadeChoice;

    List<string[]> lines;
    List<List<string>> lineChoices;
    List<int> choiceNumbers = new List<int>();
    int talks;

    public void NewTalk(string start, string end)
    {
        lines = new List<string[]>();
        lineChoices = new List<List<string>>();
        bool inBlock = false;
        foreach (string raw in txtToParse.Split('\n'))
        {
            string line = raw.Trim();
            if (line == "[" + end + "]")
            {
                break;
            }
            if (inBlock && line.StartsWith("[choice]"))
            {
                lineChoices[lineChoices.Count - 1].Add(line.Substring(8));
            }
            else if (inBlock && line.Length > 0)
            {
                int colon = line.IndexOf(':');
                lines.Add(new string[] { line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim() });
                lineChoices.Add(new List<string>());
            }
            inBlock = inBlock || line == "[" + start + "]";
        }
        talks++;
        isPlaying = true;
        textUIObj.SetActive(true);
        Show(0);
    }

    void Update()
    {
        if (passWithMouse && Input.GetMouseButtonDown(0))
        {
            PlayNext();
        }
    }

    /// <summary>Goes on to the next line, unless a question waits for a choice.</summary>
    public void PlayNext()
    {
        if (isPlaying && choices.Count == 0)
        {
            Next();
        }
    }

    /// <summary>Picks the choice shown at that place; the question hears the choice's own number.</summary>
    public void Choose(int shown)
    {
        if (!isPlaying || shown < 0 || shown >= choices.Count)
        {
            return;
        }
        int talk = talks;
        string question = Regex.Match(lines[cutscenePosition][1], @"\[question=([^\]]*)\]").Groups[1].Value;
        if (OnMadeChoice != null)
        {
            OnMadeChoice(question, choiceNumbers[shown]);
        }
        if (talk == talks)
        {
            Next();
        }
    }

    void Next()
    {
        if (cutscenePosition + 1 < lines.Count)
        {
            Show(cutscenePosition + 1);
            return;
        }
        isPlaying = false;
        choices.Clear();
        textUIObj.SetActive(false);
        if (callback != null)
        {
            callback.Invoke();
        }
    }

    void Show(int index)
    {
        cutscenePosition = index;
        string who = lines[index][0];
        speaker = who == "@0" || who == "@1" ? speakerNames[who[1] - '0'] : who;
        expression = "";
        textUIObj.GetComponent<Text>().text = Fill(Regex.Replace(lines[index][1], @"\[question=[^\]]*\]", ""));
        choices.Clear();
        choiceNumbers.Clear();
        for (int i = 0; i < lineChoices[index].Count; i++)
        {
            // Scrambled choices go in at a random place, each keeping its own number.
            int at = scrambleButtons ? Random.Range(0, choices.Count + 1) : choices.Count;
            choices.Insert(at, Fill(lineChoices[index][i]));
            choiceNumbers.Insert(at, i);
        }
        if (OnPlayNext != null)
        {
            OnPlayNext();
        }
    }

    /// <summary>Puts in the variables and takes out the portrait tags, keeping the last portrait.</summary>
    string Fill(string text)
    {
        text = Regex.Replace(text, @"\{(\d+)\}", m => variables[int.Parse(m.Groups[1].Value)].variableValue);
        foreach (Match m in Regex.Matches(text, @"\[expression=([^\]]*)\]"))
        {
            expression = m.Groups[1].Value;
        }
        return Regex.Replace(text, @"\[expression=[^\]]*\]", "");
    }
}
