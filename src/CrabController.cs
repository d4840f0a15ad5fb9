using UnityEngine;

/// <summary>
/// Each crab wanders, bites the player and clones itself on a timer read from
/// GameController.instance. Dead crabs fall under gravity until removed.
/// </summary>
public class CrabController : MonoBehaviour
{
    public int dirX = 1;
    public int dirY = 1;
    public bool isAlive;
    float reproduceTimer;

    Rigidbody2D thisBody;

    float[] moveSpeed = { 0.007f, 0.01f, 0.015f }; //go slower for easier, faster for harder

    //On spawn, each crab "rolls the dice"
    //to see what direction it moves in
    void Start()
    {
        isAlive = true;
        if (Random.Range(0, 2) == 1)
        {
            dirX = -1;
        }

        if (Random.Range(0, 2) == 1)
        {
            dirY = -1;
        }

        // A random head start of up to 0.75 s keeps the starting crabs from biting and multiplying
        // on the same frame.
        reproduceTimer += Random.Range(0f, 0.75f); //randomize the start timer for single cast multiply

        thisBody = gameObject.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        // Runs even while paused, so a crab knocked outside the field is always removed.
        this.doCheckOutOfBounds();
        if (!GameController.instance.isPaused)
        {
            reproduceTimer += Time.deltaTime;

            if (!isAlive)
            {
                // Dead crabs go once they fall below -6 or once the timer passes 3 s; the timer
                // keeps counting after death.
                if (transform.position.y < -6f || reproduceTimer > 3)
                {
                    Destroy(gameObject);
                }
            }

            if (isAlive)
            {
                this.moveCrab();
            }

            // Only live crabs bite, and none after game over. Below maxCrabs a bite comes with a
            // clone, and multiply resets the timer.
            if (isAlive && !GameController.instance.gameOver && reproduceTimer >= GameController.instance.reproduceSpeed && GameController.instance.numCrabsAlive < GameController.instance.maxCrabs)
            {   //if I'm alive (so dead crabs can't bite) and I have been alive for longer than the reproduceSpeed (higher reproduceSpeed = slower reproduce)
                this.bitePlayer();
                this.multiply(); //and if there are less than max crabs
            }
            else if (isAlive && !GameController.instance.gameOver && reproduceTimer >= GameController.instance.reproduceSpeed && GameController.instance.numCrabsAlive >= GameController.instance.maxCrabs)
            {   //if I'm alive and I have been alive far longer than I should because I can't reproduce
                // At the cap the crab still bites on the same interval, so a full field turns into
                // steady damage.
                this.bitePlayer();
                reproduceTimer = 0; //reset the reproduce timer to make lots of bites instead until we have empty space for new crabs again
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "PlayerHand")
        {//kill the crab (normal)
            this.doKillCrab();
        }
        else
        {//or change directions (bounded by wall random or other crab)
            //basically the crabs change x/y if they get bounced into wall
            //or if they bump into another crab so they spread out as they "walk"
            dirX = dirX * -1;
            // Any non-hand contact, whether a wall or another crab, reverses both axes, which
            // spreads a clump out.
            dirY = dirY * -1;
        }
    }

    public void doKillCrab()
    {
        // The isAlive check stops a second kill from counting twice. After game over no kill is
        // counted.
        if (isAlive && !GameController.instance.gameOver)
        {//you only get credit for killing a crab if it's not game over, otherwise they die and get cleared out when the game is over
            isAlive = false;
            // Gravity plus a disabled collider lets the body drop through everything until Update
            // removes it.
            thisBody.gravityScale = 1f;
            gameObject.GetComponent<CircleCollider2D>().enabled = false;

            GameController.instance.killACrab();
            gameObject.GetComponent<Animator>().enabled = false;
            gameObject.GetComponent<SpriteRenderer>().sprite = GameController.instance.deadCrabSprite;
        }
    }

    public void moveCrab()
    {
        // Step is per frame, not scaled by deltaTime, so speed follows frame rate. curDiff must be
        // 0-2 to index moveSpeed. At medium a step is 0.01 times a random 0.75-2.25, so
        // 0.0075-0.0225.
        float moveX = dirX * moveSpeed[GameController.instance.curDiff] * Random.Range(0.75f, 2.25f);
        float moveY = dirY * moveSpeed[GameController.instance.curDiff] * Random.Range(0.75f, 2.25f);

        //move relative to speed per frame
        transform.Translate(new Vector3(moveX, moveY, 0));
    }

    public void bitePlayer()
    {
        //put randomly scaled bite mark prefab at my spot
        GameObject biteMark = Instantiate(GameController.instance.biteMark, transform.position, Quaternion.identity, GameController.instance.crabHolder.transform);
        biteMark.transform.localScale = new Vector3(Random.Range(0.04f, 0.1f), Random.Range(0.04f, 0.1f), 1);

        GameController.instance.takeBite(); //tell the game controller to do the work of modifying health
    }

    public void multiply()
    {
        float spawnX = transform.position.x; //spawn near(ish) my parent
        spawnX += Random.Range(-0.35f, 0.35f);

        float spawnY = transform.position.y; //spawn near(ish) my parent
        spawnY += Random.Range(-0.35f, 0.35f);

        // The clone spawns within 0.35 on each axis, so it may appear touching its parent and
        // bounce it.
        GameObject newchild = Instantiate(GameController.instance.crabPrefab, new Vector3(spawnX, spawnY, 0), Quaternion.identity, GameController.instance.crabHolder.transform);

        GameController.instance.addACrabCount(); //tell the game manager I've added a crab!
        // The name uses the total after the increment, so names stay unique within a game.
        newchild.name = "Crab" + GameController.instance.numCrabsTotal;

        reproduceTimer = 0; //reset for the next time this crab wants to reproudce

    }

    void doCheckOutOfBounds()
    {
        //if crab is best test by destroy because it goes off game field (this makes this happen more often with intentional damping on the hand physics)
        if (this.isAlive && (transform.position.y < (GameController.instance.crabMinY - 0.2f) || transform.position.y > (GameController.instance.crabMaxY + 0.2f) || transform.position.x > (GameController.instance.crabMaxX + 0.2f) || transform.position.x < (GameController.instance.crabMinX - 0.2f)))
        {
            // An escaped crab leaves the alive count directly, and numCrabsKilled does not change.
            GameController.instance.numCrabsAlive--;
            Destroy(gameObject);
        }
    }
}
