// Stand-in for the Unity engine (not Unity's code): cameras, renderers, textures, sprites and materials.
// Nothing is rendered: assets are blank named placeholders; a Material keeps the textures set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public Texture()
        {
        }

        /// <summary>
        /// Width and height are dropped here, so no texture in this stub knows its size, unlike
        /// Unity, where every texture keeps its width and height.
        /// </summary>
        protected Texture(int width, int height)
        {
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
        }

        // Would copy pixels from RenderTexture.active; there are none.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Does nothing, since this stub holds no pixels; Unity uploads the changed pixels to the
        /// GPU here.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
            this.depth = depth;
        }

        public int depth { get; set; }
    }

    public class Sprite : Object
    {
        private Texture2D m_Texture;

        // A blank texture named after the sprite.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D();
                    m_Texture.name = name;
                }
                return m_Texture;
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Texture> pair in source.textures)
            {
                textures[pair.Key] = pair.Value;
            }
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            return textures.TryGetValue(name, out value) ? value : null;
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }

        public float[] layerCullDistances { get; set; } = new float[32];

        // The first enabled camera tagged "MainCamera" among the active objects.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Does nothing, so a targetTexture never receives an image, unlike Unity, which renders
        /// the camera's view into it.
        /// </summary>
        public void Render()
        {
        }
    }

    public class Light : Behaviour
    {
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material[] m_Materials = new Material[0];

        // As Unity, reading material(s) first gives this renderer its own copies of the shared ones.
        private bool instanced;

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    SetFirst(new Material());
                    instanced = true;
                }
                return materials[0];
            }
            set
            {
                SetFirst(value);
                instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                    {
                        if (m_Materials[i] != null)
                        {
                            Material copy = new Material(m_Materials[i]);
                            copy.name = m_Materials[i].name + " (Instance)";
                            m_Materials[i] = copy;
                        }
                    }
                    instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = (Material[])value.Clone();
                instanced = true;
            }
        }

        private void SetFirst(Material value)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
            }
            m_Materials[0] = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Stays true until Stop is called, unlike Unity, where a system that does not loop
            // stops playing on its own once its particles are gone.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
