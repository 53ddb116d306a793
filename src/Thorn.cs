/*
 * Supplies Thorn's short, blunt dialogue lines for each step of the shared NPC conversation code,
 * many with an expression tag. Greetings and opinions fall through hated, disliked, neutral and
 * liked in that order; the first threshold the score is below wins, and anything past liked is
 * Loved. Greetings switch to return variants once spokenToThisRound is set. SetAffinityPreview
 * puts a starter chosen by round and convoKey into talk variable 5.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Thorn : NPC
{
    // Start is called before the first frame update
    public void Start()
    {
        base.Start();

        // These are assigned after base.Start, so NPC's setup runs before her name exists. She
        // sets personalNum where Elsinore sets ideologyNum.
        myName = "Thorn";
        policyNum = 2;
        personalNum = 2;
    }

    public override string GreetingLine()
    {
        // Greetings use affinities[0], her score toward index 0. For example, a score below liked
        // but not below neutral returns the Liked line.
        int affinity = affinities[0];

        if (affinity < hated)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Hated]Not interested.";
            }
            else
            {
                return "[expression=Hated-Return]Back off.";
            }
        }
        else if (affinity < disliked)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Disliked]What?";
            }
            else
            {
                return "[expression=Disliked-Return]What now?";
            }
        }
        else if (affinity < neutral)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Neutral]Aye?";
            }
            else
            {
                return "[expression=Neutral-Return]Aye, what?";
            }
        }
        else if (affinity < liked)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Liked]Aye, Rowan?";
            }
            else
            {
                return "[expression=Liked-Return]Got something else?";
            }
        }
        else
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Loved]Hey. What're you thinking for today?";
            }
            else
            {
                return "[expression=Loved-Return]Anything new?";
            }
        }
    }

    public override string ProposalLine()
    {
        // TellPlayer's result is spliced in directly after voting.
        return "I'm voting " + TellPlayer() + ".";
    }

    public override string ProposalAcceptedLine()
    {
        return "[expression=You-Accepted]Good.";
    }

    public override string ProposalRejectedLine()
    {
        return "...";
    }

    public override string VotePromptLine()
    {
        return "Aye, who've you got?";
    }

    public override string VoteAcceptedLine()
    {
        return "[expression=I-Accepted]Sure. I'm in.";
    }

    public override string VoteRejectedLine()
    {
        return "No. Sorry.";
    }

    public override string AlreadyVotingLine()
    {
        return "[expression=Already]Already planning to.";
    }

    public override string OpinionPromptLine()
    {
        return "Who?";
    }

    public override string GetOpinion(string target)
    {
        // The affinity is read at the myID FindByName gives for the name. Only Adaro, Borrum and
        // Elsinore have branches, so any other name returns MISSING.
        int affinity = affinities[gm.FindByName(target).myID];

        if (target == "Adaro")
        {
            if (affinity < hated)
            {
                return "I want him gone. By vote or knife.";
            }
            else if (affinity < disliked)
            {
                return "Ugh. Struts around like he's already High King.";
            }
            else if (affinity < neutral)
            {
                return "Meh. He's a lot.";
            }
            else if (affinity < liked)
            {
                return "Charming bastard. Hmph.";
            }
            else
            {
                return "I... er... we've been getting along. I-- ahem-- I like him.";
            }
        }
        else if (target == "Borrum")
        {
            if (affinity < hated)
            {
                return "Borrum is an idiot.";
            }
            else if (affinity < disliked)
            {
                return "Bit of a fool.";
            }
            else if (affinity < neutral)
            {
                return "Hard to say.";
            }
            else if (affinity < liked)
            {
                return "Fine. Not as uptight as the rest of you lot.";
            }
            else
            {
                return "Solid fellow. He's a friend.";
            }
        }
        else if (target == "Elsinore")
        {
            if (affinity < hated)
            {
                return "I'm going to murder her. Politically.";
            }
            else if (affinity < disliked)
            {
                return "I don't like the way she bats her eyes at me.";
            }
            else if (affinity < neutral)
            {
                return "Don't know anything about her.";
            }
            else if (affinity < liked)
            {
                return "She's all right.";
            }
            else
            {
                return "She'd make a good High Queen. Easy on the eyes too.";
            }
        }

        // This is reached for any target without a branch above.
        return "MISSING";
    }

    public override string BackToGreetLine()
    {
        return "All right.";
    }

    public override string BackToOpinionLine()
	{
        return "...";
	}

	public override string GoodbyeLine()
    {
        // Range(1, 3) yields 1 or 2, so both farewells are equally likely.
        int choice = UnityEngine.Random.Range(1, 3);

        if (choice == 1)
        {
            return "[expression=Goodbye-A]Mhm.";
        }
        else
        {
            return "[expression=Goodbye-B]Mmm-hmm.";
        }
    }

    public override string DisappointedLine()
    {
        // Range(1, 6) yields 1 to 5, so the last else covers only 5.
        int choice = UnityEngine.Random.Range(1, 6);

        if (choice == 1)
        {
            return "Hmph.";
        }
        else if (choice == 2)
        {
            return "What?";
        }
        else if (choice == 3)
        {
            return "Ugh.";
        }
        else if (choice == 4)
        {
            return "Liar.";
        }
        else
        {
            return "You--";
        }
    }

    /// <summary>
    /// Round 1 handles keys 1 and 2, round 2 only key 1, and round 3 keys 1 and 2. Anything else
    /// leaves variable 5 as it was.
    /// </summary>
    public override void SetAffinityPreview()
    {
        if (gm.roundNum == 1)
        {
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "Tell me about the Blight-- it must be a great concern to you.";
            }
            else if (convoKey == 2)
            {
                myTalk.variables[5].variableValue = "I must ask, is it true that there is an entire hidden kingdom below Murkenvale?";
            }
        }
        else if (gm.roundNum == 2)
        {
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "Why does Murkenvale not profess a state religion?";
            }
        }
        else if (gm.roundNum == 3)
        {
            if (convoKey == 1)
			{
                myTalk.variables[5].variableValue = "I grew up on stories of the Wardens of Murkenvale.";
			} else if (convoKey == 2) {
				myTalk.variables[5].variableValue = "You’ve hardly seemed enthused to be here. Do you not want to be High Queen?";
			}
        }
    }
}
