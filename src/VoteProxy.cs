using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A voter's portrait in the council. It reveals that NPC's vote and shows its reaction to
/// Rowan's.
/// </summary>
public class VoteProxy : MonoBehaviour
{
    public NPC myNPC;
    public Image myImage;
    public Text reactionText;
    Button myButton;
    Text myText;

    void Awake()
    {
        myImage = GetComponent<Image>();
        // Requires a child named "VoteCard" with a Button, and a "Text" child under it.
        myButton = transform.Find("VoteCard").GetComponent<Button>();
        myText = myButton.transform.Find("Text").GetComponent<Text>();
    }

    public void HideVote()
    {
        myText.text = "click to reveal";
        transform.Find("VoteCard").gameObject.SetActive(false);
        reactionText.gameObject.SetActive(false);
    }

    public void PrepareVote()
    {
        transform.Find("VoteCard").gameObject.SetActive(true);
        myButton.interactable = true;
    }

    public void RevealVote()
    {
        myButton.interactable = false;
        myText.text = myNPC.myPlan.target.myName;
        myNPC.gm.VoteRevealed();
    }

    public void SetImage(Sprite toSet)
    {
        myImage.sprite = toSet;
    }
}
