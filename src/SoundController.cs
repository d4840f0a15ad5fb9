using UnityEngine;

/// <summary>
/// Plays one-shot effects and the music toggle. Indices are listed below.
/// </summary>
public class SoundController : MonoBehaviour
{
    public AudioClip[] gameSounds;
    /*
     * 0 = 1 scratches (all buttons)
     * 1 = 2 win song (you won)
     * 2 = 3 loss song (you lost)
     * 3 = 4 indectficide (medicine with bad soudn)
     * 4 = 5 steroid (medicine with good sound)
     * 5 = 6 shelf sound (medicine about to fall)
    */
     
    public AudioSource soundEffects;
    public AudioSource music;

    //I looked this up how to implement a singleton (one that controls when it is used)
    private static SoundController _instance;
    public static SoundController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundController>();
            }


            return _instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void toggleMusic()
    {
        if (this.music.isPlaying)
        {
            this.stopMusic();
        }
        else
        {
            this.startMusic();
        }
    }

    public void stopMusic()
    {
        this.music.Stop();
    }

    public void startMusic()
    {
        this.music.Play();
    }

    public void playSound(int sid)
    {
        // sid must be a valid index into gameSounds. PlayOneShot lets effects overlap rather than
        // cut each other off.
        this.soundEffects.PlayOneShot(gameSounds[sid]);
    }
}
