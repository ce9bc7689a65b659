// Stand-in for Unity's output (Unity can't run here): renderers, meshes and the camera keep what a frame would draw, and sources what plays.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class Material
    {
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Gradient colorGradient = new Gradient();

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Mesh : Object
    {
        Vector3[] vertexList = new Vector3[0];
        int[] triangleList = new int[0];

        public Vector3[] vertices
        {
            get { return vertexList; }
            set { vertexList = value; }
        }

        // Every index must name one of the vertices.
        public int[] triangles
        {
            get { return triangleList; }
            set
            {
                if (value.Any(i => i < 0 || i >= vertexList.Length)) throw new ArgumentException("Mesh.triangles: an index is out of the vertices' bounds");
                triangleList = value;
            }
        }

        public void Clear()
        {
            vertexList = new Vector3[0];
            triangleList = new int[0];
        }

        // A flat mesh facing the camera; nothing here shades it.
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // One screen unit is one world unit, around the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position + transform.position;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        // Not Unity's: the length in seconds of the clip it plays.
        public float clipLength = 1;
        float playingUntil = -1;

        public bool isPlaying => Time.time < playingUntil;

        public void Play() { playingUntil = Time.time + clipLength; }
    }
}
