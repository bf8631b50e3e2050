// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIStyleState) and ScreenCapture (UnityEngine): nothing is drawn or captured.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public static class ScreenCapture
    {
        /// <summary>No image: prints the file it would save.</summary>
        public static void CaptureScreenshot(string filename, int superSize) => Debug.Log("CaptureScreenshot (stand-in, not saved): " + filename + " x" + superSize);
    }
}
