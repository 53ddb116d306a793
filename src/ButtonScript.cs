using UnityEngine;

public class ButtonScript : MonoBehaviour
{
    AudioSource mySource;

    public AudioClip clickSound;
    // Start is called before the first frame update
    void Start()
    {
        // Needs a camera tagged MainCamera that carries an AudioSource when Start runs.
        mySource = Camera.main.GetComponent<AudioSource>();
    }


    public void DoClickSound()
    {
        mySource.PlayOneShot(clickSound);
    }
}
