/*
 * Plays the opening cutscene. After the parent animator's intro animation, it starts the intro
 * dialogue. Each advance of that dialogue reveals the castle and the pretender sprites at fixed
 * cutscene positions and lights the matching progress dot. EndIntro plays the exit animation and
 * loads build index 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IntroScript : MonoBehaviour
{
    Animator anim;
    public RPGTalk myTalk;
    public GameObject[] pretenderSprites;
    public GameObject castle;
    List<Image> dots;
    Color dotColor;
    void Start()
    {
        // The animator lives on the parent object, not on this one.
        anim = transform.parent.gameObject.GetComponent<Animator>();
        myTalk.OnPlayNext += OnPlayNext;
        dots = new List<Image>();
        Transform holder = transform.Find("Dots");
        for(int i = 0; i < holder.childCount; i++)
        {
            dots.Add(holder.GetChild(i).GetComponent<Image>());
            // dotColor is overwritten on every pass, so it ends as the last dot's color and serves
            // as the unlit color for all dots.
            dotColor = holder.GetChild(i).GetComponent<Image>().color;
        }
        StartCoroutine(DoIntro());
    }

    public void OnPlayNext()
    {
        if(myTalk.cutscenePosition == 3)
        {
            castle.SetActive(true);
        }
        else if (myTalk.cutscenePosition == 5)
        {
            pretenderSprites[0].SetActive(true);
        }
        else if (myTalk.cutscenePosition == 6)
        {
            pretenderSprites[1].SetActive(true);
        }
        else if (myTalk.cutscenePosition == 7)
        {
            pretenderSprites[2].SetActive(true);
        }
        else if (myTalk.cutscenePosition == 8)
        {
            pretenderSprites[3].SetActive(true);
        }
        else if (myTalk.cutscenePosition == 9)
        {
            pretenderSprites[4].SetActive(true);
        }
        else if (myTalk.cutscenePosition == 11)
        {
            myTalk.textUIObj.transform.Find("Indicator").gameObject.SetActive(false);
        }
        // Dot i is white only while cutscenePosition equals i; positions past the last dot leave
        // every dot unlit.
        for(int i = 0; i < dots.Count; i++)
        {
            if(myTalk.cutscenePosition == i)
            {
                dots[i].color = Color.white;
            }
            else
            {
                dots[i].color = dotColor;
            }
        }
    }

    public void EndIntro()
    {
        myTalk.textUIObj.GetComponent<Text>().text = "The High Conclave awaits.";
        StartCoroutine(SkipIntro());
    }

    IEnumerator SkipIntro()
    {
        anim.Play("introOut");
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene(2);
    }

    IEnumerator DoIntro()
    {
        anim.Play("introIn");
        yield return new WaitForSeconds(.9f);
        myTalk.NewTalk("intro-start", "intro-end");
    }

}
