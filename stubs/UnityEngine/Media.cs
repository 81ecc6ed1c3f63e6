// Stand-in for the Unity engine: renderers, GUI and sound show nothing here. GUI calls are recorded
// for the host to read (Host.drawn); each sound call and Debug.Log prints one line.
namespace UnityEngine
{
	public class Texture : Object {}

	public class Sprite : Object {}

	public class AudioClip : Object {}

	public class GUIStyle {}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public bool enabled = true;
	}

	public class Camera : Component
	{
		/// <summary>
		/// The first active camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get {
				foreach (GameObject go in Host.sceneObjects) {
					if (go.tag == "MainCamera" && go.GetComponent<Camera>() != null && go.IsActiveInHierarchy()) {
						return go.GetComponent<Camera>();
					}
				}
				return null;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public void Stop() {}
	}

	public class AudioSource : Component
	{
		AudioClip lastClip;

		public void PlayOneShot(AudioClip clip)
		{
			lastClip = clip;
			System.Console.WriteLine("sound " + name + ": " + clip);
		}

		public void Stop() { System.Console.WriteLine("stop " + name + ": " + lastClip); }
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }

		public static void DrawLine(Vector3 vStart, Vector3 vEnd, Color color, float fDuration) {}
	}

	public static class GUI
	{
		public static void Label(Rect position, string sText, GUIStyle style) { Record("Label", sText, false, 1f); }

		public static void Label(Rect position, Texture image) { Record("Label", image.name, true, 1f); }

		public static void DrawTexture(Rect position, Texture image) { Record("DrawTexture", image.name, true, 1f); }

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			Record("DrawTextureWithTexCoords", image.name, true, texCoords.height);
		}

		static void Record(string sMethod, string sText, bool bImage, float fShare)
		{
			Host.drawn.Add(new Drawn { method = sMethod, text = sText, image = bImage, share = fShare });
		}
	}
}
