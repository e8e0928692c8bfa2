// Stand-in for the Unity engine: Renderer, Camera, Screen and Gizmos (no drawing; one screen unit is one world unit).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private string _sortingLayerName = "Default";

        [SerializeField]
        private int _sortingOrder;

        [SerializeField]
        private bool _enabled = true;

        public string sortingLayerName
        {
            get => _sortingLayerName;
            set => _sortingLayerName = value;
        }

        public int sortingOrder
        {
            get => _sortingOrder;
            set => _sortingOrder = value;
        }

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }
    }

    public class Camera : Behaviour
    {
        private static Camera s_main;

        // The first live camera of the scene, or a new one on a "Main Camera" object when there is none.
        public static Camera main
        {
            get
            {
                if (s_main == null)
                {
                    s_main = FindObjectOfType<Camera>();
                }
                if (s_main == null)
                {
                    s_main = new GameObject("Main Camera").AddComponent<Camera>();
                }
                return s_main;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
