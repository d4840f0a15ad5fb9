using UnityEngine;

/// <summary>
/// Drops a random medicine every timeToNextBase seconds, the first one 3 s after reset.
/// </summary>
public class ShelfController : MonoBehaviour
{
    public GameObject[] medicine;

    public float timeToNextBase = 10f; //how long does it wait to give me new meds after hitting timeToNextMed
    float timeToNextMed = 3f;

    //good old singleton "instance control"
    private static ShelfController _instance;
    public static ShelfController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ShelfController>();
            }
            return _instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void resetTimer()
    {
        this.timeToNextMed = 3f;
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameController.instance.isPaused && !GameController.instance.gameOver)
        {
            this.timeToNextMed -= Time.deltaTime;

            // Only one medicine per frame. After a spawn the timer restarts from timeToNextBase,
            // not adding on any overshoot.
            if (this.timeToNextMed <= 0)
            {
                this.spawnRandomMed();
            }
        }
    }

    void spawnRandomMed()
    {
        float spawnX = transform.position.x;
        spawnX = spawnX - 1.1f;

        float spawnY = transform.position.y; //spawn near(ish) my parent
        spawnY = spawnY + 1f;

        //spawns a random med from my stack of meds I saved in the GameObject
        int rand = Random.Range(0, medicine.Length);
        Instantiate(this.medicine[rand], new Vector3(spawnX, spawnY, 0), Quaternion.identity);

        //play the spawn noise
        SoundController.instance.playSound(5);

        this.timeToNextMed = this.timeToNextBase;
    }
}
