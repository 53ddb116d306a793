/*
 * Works as the clickable portrait of one NPC on the final council screen. Talk opens a jury
 * conversation, and which script plays depends on whether pretenders[0] is in this NPC's
 * votedAgainst list. The child VoteCard button shows the NPC's final choice: HideVote hides it,
 * PrepareVote makes it clickable, and RevealVote writes PickFavorite's name on it. RevealVote then
 * tells the game manager whether that favourite has myID 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class CouncilProxy : MonoBehaviour
{
    public NPC myNPC;
    public Image myImage;
    Button myButton;
    Button cardButton;
    Text myText;

    /// <summary>
    /// Only the first Talk plays a vote-dependent script; every later call replays the juried
    /// section.
    /// </summary>
    bool talkedTo = false;

    void Awake()
    {
        myImage = GetComponent<Image>();
        // Needs a child named VoteCard with a Button, and a Text under it, or Awake throws.
        myButton = transform.Find("VoteCard").GetComponent<Button>();
        myText = myButton.transform.Find("Text").GetComponent<Text>();
    }

    public void Talk()
    {
        myNPC.SetTalking(1);

        if (talkedTo == false)
        {
            talkedTo = true;

            myNPC.myTalk.scrambleButtons = true;

            // Elder's elim choice adds pretenders[0] to the chosen NPC's votedAgainst, so this
            // picks the vote script only for that NPC.
            if (myNPC.votedAgainst.Contains(myNPC.gm.pretenders[0]))
            {
                myNPC.myTalk.NewTalk("jury-vote-1-start", "jury-vote-1-end");
            }
            else
            {
                myNPC.myTalk.NewTalk("jury-novote-1-start", "jury-novote-1-end");
            }
        }
		else
		{
            myNPC.myTalk.NewTalk("juried-start", "juried-end");
        }
    }

    public void HideVote()
    {
        myText.text = "click to reveal";
        transform.Find("VoteCard").gameObject.SetActive(false);
    }

    public void PrepareVote()
    {
        transform.Find("VoteCard").gameObject.SetActive(true);
        myButton.interactable = true;
        // Turns off this object's own Button while the card's button becomes clickable, so the two
        // are never active together.
        GetComponent<Button>().interactable = false;
    }

    public void RevealVote()
    {
        myButton.interactable = false;
        myText.text = myNPC.PickFavorite().myName;

        bool didPlayerWin = false;

        // A favourite with myID 0 is the only case FinalVoteRevealed receives as a win.
        if (myNPC.PickFavorite().myID == 0)
        {
            didPlayerWin = true;
        }

        myNPC.gm.FinalVoteRevealed(didPlayerWin);
    }

    public void SetImage(Sprite toSet)
    {
        myImage.sprite = toSet;
    }
}
