using UnityEngine;

/// <summary>
/// Reads input each frame: pause and quit keys, screenshots and music toggle. Moves the hand with
/// force.
/// </summary>
public class MouseController : MonoBehaviour
{
    public GameObject playerHand;
    float scratchTimer;
    int screenshotCount;

    public float maxVelocity = 20;

    public float horizontalSpeed = 0.2f;
    public float verticalSpeed = 0.2f;

    private static MouseController _instance;
    public static MouseController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MouseController>();
            }
            return _instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void doLockCursorToHand()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void doUnLockCursor()
    {
        Cursor.lockState = CursorLockMode.None;
    }

    // Update is called once per frame
    void Update()
    {
        // A click resumes play. After game over the cursor stays unlocked, so the hand doesn't
        // move.
        if (GameController.instance.isPaused && GameController.instance.gameOver && Input.GetMouseButtonUp(0))
        {//if we are paused because the game is over
            GameController.instance.unpauseGame();
        }
        else if (GameController.instance.isPaused && !GameController.instance.gameOver && Input.GetMouseButtonUp(0))
        {//if we are paused because escape and not the game is over
            this.doLockCursorToHand();
            GameController.instance.unpauseGame(); 
        }

        if (Input.GetKeyDown(KeyCode.Pause))
        {
            this.doUnLockCursor();
            GameController.instance.pauseGame();
        }

        if (Input.GetKeyDown("escape"))
        {//If you hit escape always unlock the cursor (no rapid exit)
            this.doUnLockCursor();
            // Escape quits only when already paused or over. Otherwise it pauses.
            if (GameController.instance.isPaused || GameController.instance.gameOver)
            {//if the game is already paused don't pause it again just let you click to unpause, or if the game is over
                Application.Quit();
            }
            else
            {//if we ARENT paused and game isn't over...
                GameController.instance.pauseGame();
            }
                
        }

        if (Input.GetKeyDown("f12"))
        {//if you hit f12 take a screenshot, it will go to the working directory
            string fileName; 
            // Raises the counter until the name doesn't exist yet, so older shots are never
            // overwritten.
            do
            {
                screenshotCount++;
                fileName = "AaahCrabs_" + screenshotCount + ".png";
            }
            while (System.IO.File.Exists(fileName));

            // Scale 2 captures at twice the screen resolution.
            ScreenCapture.CaptureScreenshot(fileName, 2);
        }

        if (Input.GetKeyDown("p"))
        {//if you hit p toggle the music
            SoundController.instance.toggleMusic();
        }

        this.doCheckMovement();
    }

    void doCheckMovement()
    {
        // The hand only gets input force while the cursor is locked, meaning during play.
        if (Cursor.lockState == CursorLockMode.Locked)
        {
            this.scratchTimer -= Time.deltaTime;

            float moveX = (this.horizontalSpeed) * Input.GetAxis("Mouse X");
            float moveY = (this.verticalSpeed) * Input.GetAxis("Mouse Y");
            this.playerHand.GetComponent<Rigidbody2D>().AddForce(new Vector2(moveX, moveY));

            if (this.scratchTimer <= 0)
            {
                SoundController.instance.playSound(0);
                this.scratchTimer = Random.Range(4f, 9f); //scratch every 4-9 seconds
            }
        }
        
        Vector2 curSpeed = this.playerHand.GetComponent<Rigidbody2D>().velocity;
        // Caps hand speed at maxVelocity and keeps its direction.
        if (curSpeed.magnitude > maxVelocity)
        {//K so the hand beats the crabs by being faster but not so fast it jumps the whole game field, each crab is .15... whatever this works even if exceeding isn't variable anymore... sorry had to used old method then I figured the better one out I don't wanna notion hunt the code to see what I meant here...
            this.playerHand.GetComponent<Rigidbody2D>().velocity = (this.playerHand.GetComponent<Rigidbody2D>().velocity.normalized * (maxVelocity));
        }
    }
}
