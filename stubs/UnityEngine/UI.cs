// Stand-in for Unity UI: images, texts and the canvas scaler, kept as plain data.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
        public Vector2 referenceResolution = new Vector2(640, 960);
    }
}
