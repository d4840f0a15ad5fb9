// A plain stand-in for the Unity engine: input, cursor and application, set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Pause }

    public enum CursorLockMode { None, Locked }

    public static class Input
    {
        // One frame's input, set by the host and cleared after the frame.
        public static float mouseX, mouseY;
        public static bool leftButtonUp;
        public static readonly HashSet<string> keysDown = new HashSet<string>();

        public static bool GetMouseButtonUp(int button) => button == 0 && leftButtonUp;
        public static bool GetKeyDown(string name) => keysDown.Contains(name);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key.ToString().ToLowerInvariant());
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0;

        internal static void Clear()
        {
            mouseX = mouseY = 0;
            leftButtonUp = false;
            keysDown.Clear();
        }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        // The host stops once the game asks to quit.
        public static bool quitRequested;

        public static void Quit() => quitRequested = true;

        // No browser here: the address is shown.
        public static void OpenURL(string url) => System.Console.WriteLine("open " + url);
    }

    public static class ScreenCapture
    {
        // No renderer here: a blank 1x1 PNG stands for the picture.
        public static void CaptureScreenshot(string filename, int superSize) => System.IO.File.WriteAllBytes(filename,
            System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
    }
}
