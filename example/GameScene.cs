/*
 * Builds a fresh game world in code. It first clears the previous scene, then creates the
 * GameController and fills its prefab, HUD and screen fields. It then creates the player's hand
 * and the mouse, sound and shelf controllers, with the mouse controller given the hand. The crab,
 * bite-mark and medicine templates are made with Host.Prefab, so they stay out of the frame loop
 * and only their copies from Object.Instantiate take part. The whole world is ready as soon as the
 * constructor returns, and each new GameScene discards the objects of the last.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what the Unity scene and its prefabs hold: the controllers with their fields filled
/// and joined. Art and sound are blank placeholders that carry only a name.
/// </summary>
public class GameScene
{
    public GameController game;
    public MouseController mouse;
    public SoundController sound;
    public ShelfController shelf;
    public GameObject hand;

    public GameScene()
    {
        // This must come before any new object is made: it marks every object already in the scene
        // as destroyed, so an object created earlier would vanish with the old scene.
        Host.NewScene();

        game = new GameObject("GameController").AddComponent<GameController>();
        game.crabPrefab = Host.Prefab("Crab", "Crab");
        game.crabPrefab.AddComponent<CrabController>();
        game.crabPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        // With the hand's radius of 0.4, a crab and the hand touch once their centres are closer
        // than 0.55.
        game.crabPrefab.AddComponent<CircleCollider2D>().radius = 0.15f;
        game.crabPrefab.AddComponent<Animator>();
        game.crabPrefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "crab" };
        game.biteMark = Host.Prefab("BiteMark", "BiteMark");
        game.biteMark.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "biteMark" };
        game.crabHolder = new GameObject("CrabHolder");
        game.deadCrabSprite = new Sprite { name = "deadCrab" };

        game.numAlive = new GameObject("NumAlive").AddComponent<Text>();
        game.numKilled = new GameObject("NumKilled").AddComponent<Text>();
        game.debugText = new GameObject("DebugText").AddComponent<Text>();
        game.healthSlider = new GameObject("HealthSlider").AddComponent<Slider>();
        game.gameStartScreen = new GameObject("GameStartScreen");
        game.pauseScreen = new GameObject("PauseScreen");
        // Only the start screen is left active, so Program's summary reads "start" until a game
        // begins.
        game.pauseScreen.SetActive(false);
        game.gameOverScreen = new GameObject("GameOverScreen");
        game.gameOverScreen.SetActive(false);
        game.gameOverTitle = new GameObject("GameOverTitle").AddComponent<Image>();
        game.gameOverText = new GameObject("GameOverText").AddComponent<Text>();
        game.gameOverScore = new GameObject("GameOverScore").AddComponent<Text>();
        // Index 0 is the winning title and index 1 the losing one.
        game.winTitle = new[] { new Sprite { name = "winTitle" }, new Sprite { name = "lossTitle" } };

        // The hand is light and damped, so the mouse steers it by force.
        hand = new GameObject("PlayerHand") { tag = "PlayerHand" };
        var handBody = hand.AddComponent<Rigidbody2D>();
        handBody.gravityScale = 0;
        // Rigidbody2D.Step divides force by mass and divides velocity by 1 + drag × frame time.
        // Here a force of 1 gives 100 units/s² of acceleration, and each 1/60 s frame keeps 1/1.05
        // of the speed.
        handBody.mass = 0.01f;
        handBody.drag = 3;
        hand.AddComponent<CircleCollider2D>().radius = 0.4f;
        hand.AddComponent<PlayerController>();
        mouse = new GameObject("MouseController").AddComponent<MouseController>();
        mouse.playerHand = hand;

        sound = new GameObject("SoundController").AddComponent<SoundController>();
        // This order fixes each clip's index for playSound, and Program's buttons play index 0,
        // the scratch.
        sound.gameSounds = new[] { "scratch", "win", "loss", "insecticide", "steroid", "shelf" }
            .Select(clip => new AudioClip { name = clip }).ToArray();
        sound.soundEffects = sound.gameObject.AddComponent<AudioSource>();
        sound.music = sound.gameObject.AddComponent<AudioSource>();
        sound.music.clip = new AudioClip { name = "music" };

        // Medicine drops from above the field's right side.
        shelf = new GameObject("Shelf").AddComponent<ShelfController>();
        shelf.transform.position = new Vector3(5f, 2.5f, 0);
        // Select's second argument is the element's position, so medicineType is 0 for RashCream,
        // 1 for Steroids and 2 for Insecticide. These are the indexes the tests pass to
        // shelf.medicine.
        shelf.medicine = new[] { "RashCream", "Steroids", "Insecticide" }.Select((medicineName, type) =>
        {
            var medicine = Host.Prefab(medicineName, "Untagged");
            medicine.AddComponent<MedicineController>().medicineType = type;
            medicine.AddComponent<SpriteRenderer>().sprite = new Sprite { name = medicineName };
            // Host's physics tests every collider as a circle, so only this radius decides
            // contact.
            medicine.AddComponent<PolygonCollider2D>().radius = 0.3f;
            // This keeps the default gravityScale of 1, unlike the crab and the hand.
            medicine.AddComponent<Rigidbody2D>();
            return medicine;
        }).ToArray();
    }
}
