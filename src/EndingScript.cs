/*
 * Plays the end-of-game cutscene. Start collects the dot indicators and subscribes to the talk's
 * OnPlayNext, then DoEnding fades in. After 0.9 s DoEnding picks the winner portrait from the
 * static WhoWon.winner string and opens the section named after it. Each OnPlayNext highlights the
 * dot for the current cutscene position and runs visuals tied to positions 3 and 4. RestartGame
 * and ExitToMenu both play endingOut and wait 1.5 s before loading build index 2 or 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;

public class EndingScript : MonoBehaviour
{
    public Animator anim;

    public RPGTalk myTalk;
    public Image winnerImage;
    public Sprite[] pretenderSprites;
    public GameObject mySquad;

    List<Image> dots;
    Color dotColor;

    // Start is called before the first frame update
    void Start()
    {
        // Subscribed before DoEnding starts the talk so that advances through the cutscene reach
        // OnPlayNext.
        myTalk.OnPlayNext += OnPlayNext;

        dots = new List<Image>();

        Transform dotsObj = transform.Find("Dots");

        for (int i = 0; i < dotsObj.childCount; i++)
        {
            dots.Add(dotsObj.GetChild(i).GetComponent<Image>());
            // Only one base colour is kept, overwritten on each pass, so it ends as the last dot's
            // colour and every dot reverts to that.
            dotColor = dotsObj.GetChild(i).GetComponent<Image>().color;
        }

        StartCoroutine(DoEnding());
    }

    public void OnPlayNext()
    {
        // At position 3 a Unanimous result shows mySquad; any other winner fades its portrait out
        // instead.
        if (myTalk.cutscenePosition == 3)
        {
            if (WhoWon.winner == "Unanimous")
            {
                mySquad.SetActive(true);
            }
            else
            {
                winnerImage.gameObject.GetComponent<Animator>().Play("pretenderFadeOut");
            }
        }
        else if (myTalk.cutscenePosition == 4)
        {
            myTalk.textUIObj.transform.Find("Indicator").gameObject.SetActive(false);
        }

        // Dot i turns white only while cutscenePosition equals i. For example, at position 2 the
        // third dot lights and the others revert to dotColor.
        for (int i = 0; i < dots.Count; i++)
        {
            if (myTalk.cutscenePosition == i)
            {
                dots[i].color = Color.white;
            } else
            {
                dots[i].color = dotColor;
            }
        }
	}

    public void RestartGame()
	{
        StartCoroutine(DoRestart());
	}

    public void ExitToMenu()
    {
        StartCoroutine(DoMenu());
    }

    IEnumerator DoEnding()
	{
        anim.Play("endingIn");

        yield return new WaitForSeconds(0.9f);

        if (WhoWon.winner == "Adaro")
        {
            winnerImage.sprite = pretenderSprites[0];
        } else if (WhoWon.winner == "Borrum")
        {
            winnerImage.sprite = pretenderSprites[1];
        }
        else if (WhoWon.winner == "Elsinore")
        {
            winnerImage.sprite = pretenderSprites[2];
        }
        else if (WhoWon.winner == "Thorn")
        {
            winnerImage.sprite = pretenderSprites[3];
        }
        else if (WhoWon.winner == "Split")
        {
            // Split and Unanimous share sprite 4. A winner string with no branch leaves the
            // current sprite, but the talk labels still use that string.
            winnerImage.sprite = pretenderSprites[4];
        }
        else if (WhoWon.winner == "Unanimous")
        {
            winnerImage.sprite = pretenderSprites[4];
        }

        winnerImage.gameObject.SetActive(true);

        // The section labels are built from the winner string, e.g. Adaro-start and Adaro-end.
        myTalk.NewTalk(WhoWon.winner + "-start", WhoWon.winner + "-end");
    }

    IEnumerator DoRestart()
	{
        anim.Play("endingOut");

        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadScene(2);
	}

    IEnumerator DoMenu()
    {
        anim.Play("endingOut");

        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadScene(0);
    }
}
