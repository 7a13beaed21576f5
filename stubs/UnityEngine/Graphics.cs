// Stand-in for the game engine's rendering, navigation and asset types: not the engine. Plain data
// where the engine would draw; nothing is rendered and the navigation agent moves nothing.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Material()
        {
            color = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get; set; }

        public Vector2 mainTextureOffset { get; set; }
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        [NonSerialized]
        private Material _instance;

        /// <summary>On first read the renderer gets its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (_instance == null)
                {
                    _instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    sharedMaterial = _instance;
                }
                return _instance;
            }
            set
            {
                sharedMaterial = value;
                _instance = value;
            }
        }

        public Material[] materials
        {
            // Unity returns a copy of every material slot. This stub has only one slot, so the
            // array always holds just material.
            get { return new[] { material }; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public float shadowStrength = 1f;
        public float intensity = 1f;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Texture2D : Object
    {
        private readonly Color[] _pixels;
        private bool _readable = true;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public int width { get; private set; }

        public int height { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            // Out-of-range coordinates are always clamped here, whereas Unity repeats them under
            // its default wrap mode. Writing also works on an unreadable texture.
            _pixels[Clamp(y, height) * width + Clamp(x, width)] = color;
        }

        /// <summary>Coordinates outside the texture are clamped; an unreadable texture throws.</summary>
        public Color GetPixel(int x, int y)
        {
            if (!_readable)
            {
                throw new UnityException("Texture '" + name + "' is not readable");
            }
            return _pixels[Clamp(y, height) * width + Clamp(x, width)];
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            // Only the readable flag is kept. No mipmaps are made and nothing is uploaded, and
            // updateMipmaps is ignored.
            _readable = !makeNoLongerReadable;
        }

        private static int Clamp(int value, int size)
        {
            return Math.Max(0, Math.Min(size - 1, value));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect textureRect { get; private set; }

        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, Vector4 border = default(Vector4))
        {
            return new Sprite { texture = texture, textureRect = rect, border = border, name = texture != null ? texture.name : null };
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }

        /// <summary>Stores the target; the stand-in has no navigation mesh and moves nothing.</summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}
