using UnityEngine;

/// <summary>
/// A shelf item: it hangs faded and without a collider for timeTilDrop seconds, then falls and
/// takes effect on touching the hand.
/// </summary>
public class MedicineController : MonoBehaviour
{
    /// <summary>
    /// Type 0 has no branch in doApplyMedicine, so catching it only removes it.
    /// </summary>
    public int medicineType = 0; //given to me by the shelf on spawn (found in index below)
    //0 - Rash Cream - no effect, NOTE* THIS IS 0 SO IT MIGHT BE HARD TO THROW!
    //1 - Oral Steroids - gives back some health, plays medium sound
    //2 - Insecticide - kills 25% of active crabs, plays bad sound
    SpriteRenderer thisSprite;
    PolygonCollider2D thisColl;
    Rigidbody2D thisRB;

    bool isFalling = false;
    public float timeTilDrop = 3f;

    // Start is called before the first frame update
    void Start()
    {
        thisSprite = gameObject.GetComponent<SpriteRenderer>();
        thisColl = gameObject.GetComponent<PolygonCollider2D>();
        thisRB = gameObject.GetComponent<Rigidbody2D>();

        this.setStartConditions();
    }

    // Update is called once per frame
    void Update()
    {
        if (this.timeTilDrop >= 0f)
        {//if the timer hasnt hit 0 yet
            // Counts down while the value is still >= 0. Falling starts on the first frame the
            // value goes negative.
            this.timeTilDrop -= Time.deltaTime; //keep subtracting the lame amoun time that passes form glitchy frames
        }
        else if (!isFalling)
        {//otherwise let it drop
            this.startFallingSetActive();
        }

        //destroy when it falls off the bottom
        if (this.transform.position.y <= -8f)
        {
            Destroy(this.gameObject);
        }
    }

    void setStartConditions()
    {
        // Half alpha and no collider mark the item as not yet catchable.
        thisSprite.color = new Color(1, 1, 1, 0.5f);
        thisColl.enabled = false;
        thisRB.gravityScale = 0;
    }

    void startFallingSetActive()
    {
        isFalling = true;

        thisSprite.color = new Color(1, 1, 1, 1);
        thisColl.enabled = true;
        thisRB.gravityScale = 1;
        // A small spin and upward kick on release.
        thisRB.AddTorque(1);
        thisRB.AddForce(new Vector2(0, 5));
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "PlayerHand")
        {//apply the medicine
            this.doApplyMedicine();
            // Turned off first so no second contact applies it again before the deferred Destroy.
            this.thisColl.enabled = false;
            Destroy(gameObject);
        }
    }

    void doApplyMedicine()
    {
        //1 - Oral Steroids - gives back some health, plays medium sound
        //2 - Insecticide - kills 25% of active crabs, plays bad sound
        if (this.medicineType == 1)
        {
            GameController.instance.getHealth(10f);
            SoundController.instance.playSound(4);
        }
        else if (this.medicineType == 2)
        {
            GameController.instance.killRandomCrabs(0.25f);
            SoundController.instance.playSound(3);
        }
    }

}
