using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns game state, the counters and health, and the win and loss checks. Reached through the
/// lazily found instance.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Indexes moveSpeed, biteDamage, startingCrabs and maxCrabBase, so it must stay in 0-2.
    /// </summary>
    public int curDiff; //0,1,2 : easy/medium/hard

    public float baseRepoSpeed = 1f; //base time to have to wait between reproduce attempts
    public float reproduceSpeed = 2f; //max time a crab has to wait (calculated every frame by function and number of crabs) to reproduce
                                      //essentially the bigger this number is the slower a crab can spawn a new crab (or more bites instead), I wouldn't recommend going below 1 or above 30

    public int maxCrabs = 200; //the maximum number of crabs that can exist in this game
    public GameObject crabPrefab; //the prefab I use to spawn new crabs

    public float health = 100f;
    public float[] biteDamage = { 0.075f, 0.025f, 0.01f }; //go slower for easier, faster for harder
    public GameObject biteMark;
    public GameObject crabHolder;

    public float crabMaxX = 6.1f; //the Until I measured this yesterday and my crabs were going INTO the bowl edges... up the top is + and left is - on both!
    public float crabMinX = -5.8f;
    public float crabMaxY = 1.8f;
    public float crabMinY = -4.8f;

    public Sprite deadCrabSprite;

    public int[] startingCrabs = { 20, 40, 60 };
    public int[] maxCrabBase = { 250, 350, 600 };
    public int numCrabsTotal;
    public int numCrabsAlive;
    public int numCrabsKilled;
    public int numBites;

    public Text numAlive;
    public Text numKilled;

    public bool isPaused;
    /// <summary>
    /// Starts true so nothing runs before a difficulty is chosen.
    /// </summary>
    public bool gameOver = true;
    public GameObject pauseScreen;
    public GameObject gameOverScreen;
    public GameObject gameStartScreen;
    public Image gameOverTitle;
    public Text gameOverText;
    public Text gameOverScore;
    public Text debugText;

    public Sprite[] winTitle;
    public Slider healthSlider;

    void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus mid-game pauses and frees the cursor. After game over it does nothing.
        if (!hasFocus && !gameOver)
        {
            MouseController.instance.doUnLockCursor();
            pauseGame();
        }
    }

    private static GameController _instance;
    public static GameController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameController>();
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
        if (!gameOver)
        {
            // Order matters: the UI shows the state first, then checkGameOver may end the game
            // this frame.
            this.updateUI();
            this.checkGameOver();
            this.calcRepoSpeed(); //make sure the repro speed (and all the logic) is based on the total crabs on screen
            
        }
    }

    public void updateUI()
    {
        //update the game UI
        numAlive.text = Mathf.Max(numCrabsAlive, 0).ToString(); //Max doesn't let the number dip below 0...
        numKilled.text = Mathf.Max(numCrabsKilled, 0).ToString(); //Max doesn't let the number dip below 0...

        healthSlider.value = health;
    }

    public void checkGameOver()
    {
        // The win is checked before the loss, so clearing the last crab on the bite that empties
        // health still counts as a win.
        if (numCrabsAlive <= 0)
        {//You won!
            gameOver = true;
            gameOverScreen.SetActive(true);
            // Only the win clears crabs. After a loss they stay visible, and doKillCrab stops
            // scoring them.
            killAllCrabs();
            MouseController.instance.doUnLockCursor();
            SoundController.instance.playSound(1);
            this.gameOverTitle.sprite = this.winTitle[0];

            this.gameOverText.text = "You actually did it.  You scratched all the little bastards off.  The itching, its stopped.  Thank god, that would have been an embarassing trip to the doctor!";
            this.gameOverScore.text = "Crabs Killed: " + this.numCrabsKilled + "\n" + "Bites: " + this.numBites; 
        }
        else if (health <= 0)
        {//You "lost"
            gameOver = true;
            gameOverScreen.SetActive(true);
            MouseController.instance.doUnLockCursor();
            SoundController.instance.playSound(2);
            this.gameOverTitle.sprite = this.winTitle[1];

            this.gameOverText.text = "Its just too many bites!  You can't handle it anymore, you're gonna have to take a trip to the doctor.  Man explaining this is going to be awkward.  You better hope they've got some cream to fix this...";
            this.gameOverScore.text = "Crabs Killed: " + this.numCrabsKilled + "\n" + "Bites: " + this.numBites;
        }
    }

    public void startNewGame(int diff)
    {
        this.curDiff = diff;

        this.doSetupGame(diff);
        this.doRemoveAllOverlayScreens();
        MouseController.instance.doLockCursorToHand();
    }

    public void doSetupGame(int diff = 0)
    {
        // Destroy is deferred, so old crabs exist until frame end. The counters are reset before
        // the new crabs are added so only the new ones count.
        killAllCrabs();
        killAllBites();

        MouseController.instance.playerHand.transform.SetPositionAndRotation(new Vector3(0f, 0f, 0f), Quaternion.identity);

        health = 100f;
        reproduceSpeed = 2f;
        numCrabsTotal = 0;
        numCrabsAlive = 0;
        numCrabsKilled = 0;
        numBites = 0;

        // diff must be 0-2.
        this.maxCrabs = this.maxCrabBase[diff];

        this.gameOver = false;
        isPaused = false;

        ShelfController.instance.resetTimer(); //let the shelf dump meds early again

        addRandomCrabs(startingCrabs[diff]);
    }

    public void doRemoveAllOverlayScreens()
    {
        this.pauseScreen.SetActive(false);
        this.gameOverScreen.SetActive(false);
        this.gameStartScreen.SetActive(false);
    }

    public void calcRepoSpeed()
    {
        // (numCrabsAlive / (startingCrabs*2)) is integer division, so the crowd term rises in 0.1
        // steps. Easy with 45 crabs: 1*1 + (45/40=1)*0.1 = 1.1 s. Hard with 100: 0.5 + 0*0.1 = 0.5
        // s.
        this.reproduceSpeed = (this.baseRepoSpeed * (1f - (this.curDiff * 0.25f))) + ((this.numCrabsAlive / (this.startingCrabs[this.curDiff] * 2)) * 0.1f) ;
    }

    public void takeBite()
    {
        health -= biteDamage[curDiff];
        numBites += 1;
    }

    public void getHealth(float amt)
    {
        // Caps health at 100 but has no lower bound on amt.
        health = Mathf.Min(100f, health + amt); //get more health but don't go over max
    }

    //These two functions make sure the running total numCrabsAlive and numCrabsTotal get tracked correctly as crabs are added and destroyed...
    public void addACrabCount()
    {
        numCrabsAlive += 1;
        numCrabsTotal += 1;
    }

    public void killACrab()
    {
        numCrabsAlive -= 1;
        numCrabsKilled += 1;
    }

    public void addRandomCrabs(int numCrabs)
    {
        for (int i = 0; i < numCrabs; i++)
        {
            //pick a random spot on the map (in the field of view)
            float spawnX = UnityEngine.Random.Range(crabMinX, crabMaxX);
            float spawnY = UnityEngine.Random.Range(crabMinY, crabMaxY);

            //Instantiate new Crab
            GameObject newchild = Instantiate(crabPrefab, new Vector3(spawnX, spawnY, 0), Quaternion.identity, this.crabHolder.transform);
            addACrabCount(); //tell the game manager we added one!
            newchild.name = "Crab" + numCrabsTotal;
        }
    }

    /// <summary>
    /// Kills floor(live count*percent), so 3 crabs at 0.25 kills none. Crabs already dead still
    /// carry the tag, so they are left out of the count and the loop.
    /// </summary>
    public void killRandomCrabs(float percent)
    {
        GameObject[] crabs = System.Array.FindAll(GameObject.FindGameObjectsWithTag("Crab"), crab => crab.GetComponent<CrabController>().isAlive);

        int num2Kill = Mathf.FloorToInt(crabs.Length * percent);

        if (num2Kill > 0)
        {
            foreach (GameObject crab in crabs)
            {
                crab.GetComponent<CrabController>().doKillCrab();

                num2Kill--;
                // Stops as soon as the quota is used up.
                if (num2Kill <= 0){break;}
            }
        }
        
    }

    public void killAllCrabs()
    {
        GameObject[] crabs = GameObject.FindGameObjectsWithTag("Crab");
        foreach (GameObject crab in crabs)
        {
            Destroy(crab);
        }
    }

    public void killAllBites()
    {
        GameObject[] bites = GameObject.FindGameObjectsWithTag("BiteMark");
        foreach (GameObject bite in bites)
        {
            Destroy(bite);
        }
    }

    public void playAgain()
    {
        this.doRemoveAllOverlayScreens();
        this.gameStartScreen.SetActive(true);
    }

    public void pauseGame()
    {
        this.isPaused = true;
        // timeScale 0 stops deltaTime-based timers and physics. Crab movement is per frame, which
        // is why Update also checks isPaused.
        Time.timeScale = 0f;

        pauseScreen.SetActive(true);
    }

    public void unpauseGame()
    {
        this.isPaused = false;
        Time.timeScale = 1f;

        pauseScreen.SetActive(false);
    }

    public void visitTorraNia()
    {
        Application.OpenURL("https://studio.example/");
    }
}
