// Stand-in for UnityEngine's Camera, Renderer and SpriteRenderer (Unity is not rebuilt here).
// Nothing is drawn: they keep what is set on them; the camera maps screen and world as an orthographic camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public float orthographicSize = 5f;

        public Camera() { all.Add(this); }

        // The first active camera.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                foreach (var c in all)
                    if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * k, p.y + (position.y - Screen.height / 2f) * k, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - p.x) / k + Screen.width / 2f, (position.y - p.y) / k + Screen.height / 2f, position.z - p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }
}
