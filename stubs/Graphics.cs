// Stand-in for the engine's graphics, GUI, sound and physics components (UnityEngine). There is
// no renderer, mixer or physics solver: these keep the values the scripts set, and GUI draws are
// recorded for the host to show. Own code, written from the scripts' calls.
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object {
	}

	public class Texture2D : Texture {
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;
		// Global shader textures by property name.
		public static Dictionary<string, Texture> globals = new Dictionary<string, Texture>();

		public void SetGlobalShaderProperty (string propertyName) {
			globals[propertyName] = this;
		}
	}

	public class Material : Object {
		public string shaderText;
		public int pass = -1;
		public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		public Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material (string contents) {
			shaderText = contents;
		}

		public Vector2 mainTextureOffset {
			get { Vector2 v; offsets.TryGetValue("_MainTex", out v); return v; }
			set { offsets["_MainTex"] = value; }
		}

		public bool SetPass (int pass) {
			this.pass = pass;
			return true;
		}

		public void SetTexture (string propertyName, Texture texture) {
			textures[propertyName] = texture;
		}

		public void SetVector (string propertyName, Vector4 vector) {
			vectors[propertyName] = vector;
		}

		public void SetTextureOffset (string propertyName, Vector2 offset) {
			offsets[propertyName] = offset;
		}
	}

	public class Renderer : Component {
		public Material material;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public int vertexCount { get { return vertices.Length; } }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
	}

	// Immediate-mode drawing: no renderer here, so the calls do nothing.
	public static class GL {
		public const int QUADS = 7;
		public static void PushMatrix () { }
		public static void PopMatrix () { }
		public static void LoadOrtho () { }
		public static void Begin (int mode) { }
		public static void End () { }
		public static void TexCoord2 (float x, float y) { }
		public static void Vertex3 (float x, float y, float z) { }
	}

	public class GUIStyle {
	}

	public class GUISkin {
		public GUIStyle box = new GUIStyle();
	}

	public class GUIText : Behaviour {
		public string text = "";
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	// One GUI.DrawTexture call of this frame.
	public struct GUIDraw {
		public Texture texture;
		public Rect rect;
		public Color color;
		public Matrix4x4 matrix;
	}

	public static class GUI {
		public static Color color = Color.white;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin();
		public static List<GUIDraw> draws = new List<GUIDraw>();

		public static void DrawTexture (Rect position, Texture image) {
			draws.Add(new GUIDraw { texture = image, rect = position, color = color, matrix = matrix });
		}
	}

	public static class GUIUtility {
		public static void RotateAroundPivot (float angle, Vector2 pivotPoint) {
			Vector3 pivot = pivotPoint;
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public class AudioClip : Object {
	}

	// No mixer: playing only marks the source as playing.
	public class AudioSource : Behaviour {
		public float volume = 1;
		public AudioClip clip;
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}
	}

	// No physics solver: the host moves each body by its velocity.
	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
	}

	public class PhysicMaterial : Object {
	}

	public class Collider : Component {
		public PhysicMaterial sharedMaterial;
	}

	public class Collision {
		public Collider collider;
	}
}
