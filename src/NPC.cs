using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pretender run by the game, or the Elder. Each round it plans whom to vote against and with
/// whom, and it answers the questions of its talks with Rowan.
/// </summary>
public class NPC : Character
{
    [Header("Affinity Bands")]
    public int hated = -25;
    public int disliked = -10;
    public int neutral = 5;
    public int liked = 20;

    [Header("Topics")]
    // How many topic variants the NPC has in rounds 1, 2 and 3, and how many final-night scenes.
    public int policyNum = 1;
    public int ideologyNum = 1;
    public int personalNum = 1;
    public int finalNightNum = 1;

    // Indexed by myID; slot 0 is what this NPC thinks of Rowan.
    [HideInInspector]
    public int[] affinities;
    [HideInInspector]
    public VoteOption myPlan;
    [HideInInspector]
    public int convoKey = 1;
    [HideInInspector]
    public bool spokenToThisRound = false;
    [HideInInspector]
    public bool convoThisRound = false;

    /// <summary>
    /// Forgets last round's plan and weighs every pairing of a living NPC with a living target,
    /// then draws this round's topic key.
    /// </summary>
    public void InitialPlan()
    {
        myPlan = null;
        foreach (Character p in gm.pretenders)
        {
            if (p is NPC && !p.eliminated)
            {
                foreach (Character t in gm.pretenders)
                {
                    if (!t.eliminated)
                    {
                        new VoteOption(this, p, t).Consider();
                    }
                }
            }
        }

        int topics = policyNum;
        if (gm.roundNum == 2)
        {
            topics = ideologyNum;
        }
        else if (gm.roundNum == 3)
        {
            topics = personalNum;
        }
        convoKey = Random.Range(1, topics + 1);
    }

    /// <summary>
    /// Offers this NPC's plan to every other living NPC that is not its target.
    /// </summary>
    public void Circulate()
    {
        foreach (Character c in gm.pretenders)
        {
            if (c is NPC && c != this && !c.eliminated && c != myPlan.target)
            {
                new VoteOption(c as NPC, this, myPlan.target).Consider();
            }
        }
    }

    /// <summary>
    /// The plan told to someone this NPC means to vote against: with the asker, against the living
    /// pretender it likes least.
    /// </summary>
    public VoteOption FakePlan(Character asker)
    {
        Character least = null;
        foreach (Character t in gm.pretenders)
        {
            if (!t.eliminated && t != this && t != asker && (least == null || affinities[t.myID] < affinities[least.myID]))
            {
                least = t;
            }
        }
        return new VoteOption(this, asker, least);
    }

    public string TellPlayer()
    {
        if (myPlan.target.myID == 0)
        {
            return FakePlan(gm.pretenders[0]).target.myName;
        }
        return myPlan.target.myName;
    }

    /// <summary>
    /// The Inner Circle's vote: Rowan or the last rival, whichever this NPC likes more. A tie goes
    /// to the rival.
    /// </summary>
    public Character PickFavorite()
    {
        NPC rival = gm.FindRival();
        if (affinities[0] > affinities[rival.myID])
        {
            return gm.pretenders[0];
        }
        return rival;
    }

    /// <summary>
    /// From now on only this NPC answers the talk's choices, and its name shows in the slot (0 for
    /// the Elder's place, 1 for a rival's).
    /// </summary>
    public void SetTalking(int slot)
    {
        myTalk.OnMadeChoice -= gm.myElder.OnMadeChoice;
        foreach (Character c in gm.pretenders)
        {
            if (c is NPC)
            {
                myTalk.OnMadeChoice -= (c as NPC).OnMadeChoice;
            }
        }
        myTalk.OnMadeChoice += OnMadeChoice;
        myTalk.speakerNames[slot] = myName;
    }

    /// <summary>
    /// Clicking the character: its greeting and its menu.
    /// </summary>
    public void Talk()
    {
        // The talks of the Conclave end with its third vote; the final day belongs to the Inner
        // Circle, and no vote or plan is left to talk of.
        if (gm.roundNum > 3)
        {
            return;
        }
        SetTalking(this == gm.myElder ? 0 : 1);
        SetAffinityPreview();
        myTalk.variables[0].variableValue = GreetingLine();
        myTalk.NewTalk(name + "-greet-start", name + "-greet-end");
        spokenToThisRound = true;
    }

    public void BackToGreet()
    {
        myTalk.variables[0].variableValue = BackToGreetLine();
        myTalk.NewTalk(name + "-greet-start", name + "-greet-end");
    }

    public void Goodbye()
    {
        myTalk.variables[0].variableValue = GoodbyeLine();
        myTalk.NewTalk(name + "-bye-start", name + "-bye-end");
    }

    /// <summary>
    /// The other living rivals, named in talk variables 1..n for the vote and opinion menus.
    /// </summary>
    List<Character> ListOthers()
    {
        List<Character> others = new List<Character>();
        foreach (Character c in gm.pretenders)
        {
            if (c is NPC && c != this && !c.eliminated)
            {
                others.Add(c);
                myTalk.variables[others.Count].variableValue = c.myName;
            }
        }
        return others;
    }

    /// <summary>
    /// Plays the vote or opinion menu that lists the other living rivals.
    /// </summary>
    void ShowNameMenu(string menu)
    {
        int n = ListOthers().Count;
        myTalk.NewTalk(menu + "-" + n + "-start", menu + "-" + n + "-end");
    }

    void ChangeAffinity(int amount)
    {
        affinities[0] += amount;
        if (gm.doAffinityReactions)
        {
            // Re-enabling the reaction plays it again.
            GameObject reaction = gm.affinityReactionObj[amount > 0 ? 0 : 1];
            reaction.SetActive(false);
            reaction.SetActive(true);
        }
    }

    public virtual void OnMadeChoice(string id, int num)
    {
        Character player = gm.pretenders[0];
        switch (id)
        {
            case "greet":
                if (num == 0)
                {
                    myTalk.variables[0].variableValue = ProposalLine();
                    myTalk.NewTalk("proposal-start", "proposal-end");
                }
                else if (num == 1)
                {
                    myTalk.variables[0].variableValue = VotePromptLine();
                    ShowNameMenu("vote");
                }
                else if (num == 2)
                {
                    myTalk.variables[0].variableValue = OpinionPromptLine();
                    ShowNameMenu("opinion");
                }
                else if (num == 3)
                {
                    // The day's topic raises the NPC's opinion of Rowan once a round.
                    if (!convoThisRound)
                    {
                        convoThisRound = true;
                        ChangeAffinity(gm.affinityConvo);
                        myTalk.NewTalk("convo-start", "convo-end");
                    }
                    else
                    {
                        BackToGreet();
                    }
                }
                else if (num == 4)
                {
                    Goodbye();
                }
                break;

            case "proposal":
                if (num == 0)
                {
                    // A plan against Rowan himself was never real, so accepting it changes nothing.
                    if (myPlan.target.myID != 0)
                    {
                        myPlan = new VoteOption(this, player, myPlan.target);
                    }
                    myTalk.variables[0].variableValue = ProposalAcceptedLine();
                }
                else
                {
                    myTalk.variables[0].variableValue = ProposalRejectedLine();
                }
                myTalk.NewTalk(name + "-greet-start", name + "-greet-end");
                break;

            case "vote":
                if (num >= ListOthers().Count)
                {
                    BackToGreet();
                    break;
                }
                Character target = gm.FindByName(myTalk.variables[num + 1].variableValue);
                if (myPlan.target == target)
                {
                    myPlan = new VoteOption(this, player, target);
                    myTalk.variables[0].variableValue = AlreadyVotingLine();
                }
                else
                {
                    VoteOption option = new VoteOption(this, player, target);
                    option.Consider();
                    myTalk.variables[0].variableValue = myPlan == option ? VoteAcceptedLine() : VoteRejectedLine();
                }
                myTalk.NewTalk(name + "-greet-start", name + "-greet-end");
                break;

            case "opinion":
                if (num >= ListOthers().Count)
                {
                    BackToGreet();
                    break;
                }
                myTalk.variables[0].variableValue = GetOpinion(myTalk.variables[num + 1].variableValue);
                myTalk.NewTalk("opinion-answer-start", "opinion-answer-end");
                break;

            case "another":
                if (num == 0)
                {
                    myTalk.variables[0].variableValue = BackToOpinionLine();
                    ShowNameMenu("opinion");
                }
                else
                {
                    BackToGreet();
                }
                break;

            case "jury":
                // The first choice of a juror's talk persuades; the others put the juror off.
                ChangeAffinity(num == 0 ? gm.affinityConvo : -gm.affinityConvo);
                break;

            case "night":
                gm.StartFinalMorning();
                break;
        }
    }

    public virtual void SetAffinityPreview()
    {
    }

    public virtual string GetOpinion(string target)
    {
        return "";
    }

    public virtual string GreetingLine()
    {
        return "";
    }

    public virtual string BackToGreetLine()
    {
        return "";
    }

    public virtual string BackToOpinionLine()
    {
        return "";
    }

    public virtual string GoodbyeLine()
    {
        return "";
    }

    public virtual string ProposalLine()
    {
        return "";
    }

    public virtual string ProposalAcceptedLine()
    {
        return "";
    }

    public virtual string ProposalRejectedLine()
    {
        return "";
    }

    public virtual string VotePromptLine()
    {
        return "";
    }

    public virtual string VoteAcceptedLine()
    {
        return "";
    }

    public virtual string VoteRejectedLine()
    {
        return "";
    }

    public virtual string AlreadyVotingLine()
    {
        return "";
    }

    public virtual string OpinionPromptLine()
    {
        return "";
    }

    public virtual string DisappointedLine()
    {
        return "";
    }
}
