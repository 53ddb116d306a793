/*
 * Drives the title menu. The cursor stays locked for the 1.5-second opening. New game and quit
 * both lock it again while the menuOut animation plays for one second, then either load build
 * index 1 or quit the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour
{
    Animator anim;
    public GameObject optionsMenu;
    void Awake()
    {
        anim = GetComponent<Animator>();
    }
    void Start()
    {
        
        StartCoroutine(StartMenu());
    }

    public void NewGame()
    {
        StartCoroutine(DoNew());
    }

    public void ToggleOptions()
    {
        // Toggles by activeInHierarchy, so an options menu under an inactive parent reads as
        // closed and is set active.
        optionsMenu.SetActive(!optionsMenu.activeInHierarchy);
    }

    public void QuitGame()
    {
        StartCoroutine(DoQuit());
    }

    IEnumerator StartMenu()
    {
        DisableMouse();
        yield return new WaitForSeconds(1.5f);
        EnableMouse();
    }

    IEnumerator DoNew()
    {
        DisableMouse();
        anim.Play("menuOut");
        yield return new WaitForSeconds(1.0f);
        EnableMouse();
        SceneManager.LoadScene(1);
    }

    IEnumerator DoQuit()
    {
        DisableMouse();
        anim.Play("menuOut");
        yield return new WaitForSeconds(1.0f);
        EnableMouse();
        Application.Quit();
    }

    public void DisableMouse()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void EnableMouse()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    /// <summary>
    /// This method and each one below open one fixed web page through Application.OpenURL.
    /// </summary>
    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/example_studio");
    }

    public void DevinSite()
    {
        Application.OpenURL("https://credits-designer.example/");
    }

    public void MackSite()
    {
        Application.OpenURL("https://credits-composer.example/");
    }

    public void MeaghanSite()
    {
        Application.OpenURL("https://www.credits-voice-one.example/");
    }

    public void JackSite()
    {
        Application.OpenURL("https://www.credits-voice-two.example/");
    }

    public void AlexandraSite()
    {
        Application.OpenURL("https://www.credits-voice-three.example/");
    }

    public void CyrusSite()
    {
        Application.OpenURL("https://credits-artist.example/");
    }

}
