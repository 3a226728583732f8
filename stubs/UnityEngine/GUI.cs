// Stand-in for the Unity engine: the immediate-mode GUI; each call is recorded as what the frame showed.
namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter }

    public enum FontStyle { Bold }

    public enum ScaleMode { StretchToFill }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class Texture2D : Object
    {
    }

    public class GUIText : Behaviour
    {
        public string text;
        public Color color;
    }

    public static class GUI
    {
        internal static bool clickTaken;

        public static bool Button(Rect position, Texture2D image, GUIStyle style)
        {
            // The style is ignored and nothing is drawn, only recorded, while Unity draws the
            // button with the style.
            Device.Show("Button", image.name, position);
            if (!Input.click || clickTaken || !Pressed(position))
            {
                return false;
            }
            clickTaken = true;
            return true;
        }

        public static bool RepeatButton(Rect position, Texture2D image, GUIStyle style)
        {
            Device.Show("RepeatButton", image.name, position);
            // True whenever the mouse lies in the rect, with no check that a button is held,
            // unlike Unity's RepeatButton.
            return Pressed(position);
        }

        public static void DrawTexture(Rect position, Texture2D image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill);
        }

        public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode)
        {
            Device.Show("Texture", image.name, position);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Device.Show("Label", "\"" + text + "\"", position);
        }

        static bool Pressed(Rect r)
        {
            var m = Input.mouse;
            return m != null && m.Value.x >= r.x && m.Value.x <= r.x + r.width && m.Value.y >= r.y && m.Value.y <= r.y + r.height;
        }
    }
}
