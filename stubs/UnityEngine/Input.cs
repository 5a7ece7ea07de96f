// Stand-in for the Unity engine: input, the camera, the screen and 2D hit tests.
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }

    /// <summary>
    /// The player and the tests set the mouse and the Escape key before a frame.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static bool escapeHeld;
        private static bool mouseDown;
        private static bool mouseHeldBefore;

        internal static void NextFrame()
        {
            mouseDown = mouseHeld && !mouseHeldBefore;
            mouseHeldBefore = mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is ever reported, unlike Unity, which tracks the other mouse buttons
            // too.
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetKey(KeyCode key)
        {
            // Only Escape is read and every other key gives false, unlike Unity.
            return key == KeyCode.Escape && escapeHeld;
        }
    }

    public static class Screen
    {
        public static int width = 640;
        public static int height = 960;
    }

    /// <summary>
    /// An orthographic camera looking down the z axis.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unit, centre.y + (position.y - Screen.height / 2f) * unit, centre.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3((position.x - centre.x) / unit + Screen.width / 2f, (position.y - centre.y) / unit + Screen.height / 2f, position.z - centre.z);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The active box collider whose box holds the point; collider is null when none does.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var hit = new RaycastHit2D();
            foreach (var go in Engine.objects.Where(go => go.activeInHierarchy))
            {
                var box = go.GetComponent<BoxCollider2D>();
                Vector3 centre = go.transform.position;
                if (box != null && Mathf.Abs(origin.x - centre.x) <= box.size.x / 2 && Mathf.Abs(origin.y - centre.y) <= box.size.y / 2)
                {
                    hit.collider = box;
                    break;
                }
            }
            return hit;
        }
    }
}
