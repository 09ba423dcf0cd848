/*
 * Keeps one set of audio sources alive across scene loads: the first instance is kept and marked
 * not to be destroyed, any later copy destroys itself, and main_music starts playing.
 */
using UnityEngine;

public class Sound_Manager : MonoBehaviour
{
    public AudioSource click, main_music, hammer, tyre, paint, beep;
    public static Sound_Manager instance;
    void Start()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);

        }
        else
        {
            Destroy(this.gameObject);
        }
        main_music.Play();
    }

    
    void Update()
    {
        
    }
}
