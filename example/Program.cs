/*
 * Runs the game from a console: each typed line becomes input and one or more engine frames, and a
 * one-line summary of the screen is printed after it. Mouse and key commands write into Input,
 * which Host.Frame reads during the frame and clears at its end. The menu commands instead run a
 * button's handler inside a frame, after physics. The loop ends at the end of input or once the
 * game has asked to quit.
 */
using System;
using System.Globalization;
using UnityEngine;

// The host's part: reads typed commands, feeds them to the game as input and shows the screen.
var scene = new GameScene();
var game = scene.game;
Console.WriteLine("commands: easy medium hard again studio | move DX DY | click | key escape|pause|p|f12 | blur | wait N");
Console.WriteLine(Screen());
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // An empty or blank line gives "", which falls to the default case.
    switch (words.Length > 0 ? words[0] : "")
    {
        case "easy": Button(() => game.startNewGame(0)); break;
        case "medium": Button(() => game.startNewGame(1)); break;
        case "hard": Button(() => game.startNewGame(2)); break;
        case "again": Button(game.playAgain); break;
        case "studio": Button(game.visitTorraNia); break;
        // A wrong word count falls through to the default case. Coordinates take a dot as the
        // decimal sign, and a value that is not a number throws and ends the program.
        case "move" when words.Length == 3:
            Input.mouseX = float.Parse(words[1], CultureInfo.InvariantCulture);
            Input.mouseY = float.Parse(words[2], CultureInfo.InvariantCulture);
            Host.Frame();
            break;
        case "click": Input.leftButtonUp = true; Host.Frame(); break;
        // The key name is matched as typed: KeyCode.Pause is looked up as "pause", so "key Pause"
        // is not seen.
        case "key" when words.Length == 2: Input.keysDown.Add(words[1]); Host.Frame(); break;
        case "blur": Host.Focus(false); Host.Frame(); break;
        case "wait" when words.Length == 2:
            for (int i = int.Parse(words[1]); i > 0 && !Application.quitRequested; i--) Host.Frame();
            break;
        // The continue skips the screen summary.
        default: Console.WriteLine("unknown command"); continue;
    }
    Console.WriteLine(Screen());
}
if (Application.quitRequested) Console.WriteLine("quit");

// The scene's buttons play the scratch sound (SoundController's "all buttons") with their call.
void Button(Action onClick) => Host.Frame(() =>
{
    scene.sound.playSound(0);
    onClick();
});

string Screen()
{
    var over = game.gameOverScreen.activeSelf;
    // Game over outranks paused, which outranks start, so a pause screen shown after game over
    // still reads "game over".
    var overlay = over ? "game over" : game.pauseScreen.activeSelf ? "paused" : game.gameStartScreen.activeSelf ? "start" : "play";
    var screen = $"[{overlay}] alive {game.numAlive.text} killed {game.numKilled.text} health {game.healthSlider.value:0.00} cursor {Cursor.lockState}";
    var medicine = UnityEngine.Object.FindObjectOfType<MedicineController>();
    if (medicine != null) screen += $" | {medicine.gameObject.name} at {medicine.transform.position.x:0.0},{medicine.transform.position.y:0.0}";
    // The score lines are joined with ", " to keep the summary on one line, for example "Crabs
    // Killed: 20, Bites: 0".
    return over ? $"{screen}\n  {game.gameOverTitle.sprite.name}: {game.gameOverText.text}\n  {game.gameOverScore.text.Replace("\n", ", ")}" : screen;
}
