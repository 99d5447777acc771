// Stand-in for the Unity engine's built-in components and services (Time, Debug, Camera, audio, PlayerPrefs, Application...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogException(Exception e)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}

	public struct LayerMask
	{
		public int value;

		/// <summary>
		/// This stub knows only these two layer names and gives -1 for any other, whereas Unity
		/// gives the index of every layer named in the project settings.
		/// </summary>
		public static int NameToLayer(string name) { return name == "Default" ? 0 : name == "UI" ? 5 : -1; }
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask() { value = value }; }
	}

	// No rotation: a screen pixel is one world unit on the plane at the point's distance from the camera
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return PlayerLoop.ourObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return transform.position + new Vector3(s.x - Screen.width / 2, s.y - Screen.height / 2, s.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 d = w - transform.position;
			return new Vector3(d.x + Screen.width / 2, d.y + Screen.height / 2, d.z);
		}
	}

	public class Canvas : Behaviour
	{
		public float planeDistance = 100f;
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public float spotAngle = 30f;
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Sprite : Object
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class ParticleSystem : Component
	{
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		float myEnd = -1f;

		public bool isPlaying { get { return Time.time < myEnd; } }

		public void Play()
		{
			myEnd = Time.time + (clip == null ? 0f : clip.length);
			Console.WriteLine("[sound] " + name);
		}
	}

	// Kept in memory, written by Save to a file under Application.persistentDataPath
	public static class PlayerPrefs
	{
		static Dictionary<string, string> myValues;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> values
		{
			get
			{
				if (myValues == null)
				{
					myValues = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file).Where(l => l.Contains('\t')))
							myValues[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
				}
				return myValues;
			}
		}

		internal static void forget() { myValues = null; }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		/// <summary>
		/// Line breaks become spaces so each entry fits on one line of the saved file; Unity stores
		/// the string unchanged.
		/// </summary>
		public static void SetString(string key, string value) { values[key] = value.Replace("\n", " "); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return HasKey(key) && int.TryParse(values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float v;
			return HasKey(key) && float.TryParse(values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? values[key] : defaultValue; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, values.Select(kvp => kvp.Key + "\t" + kvp.Value));
		}
	}

	public static class QualitySettings
	{
		static int myLevel = 3;

		public static void SetQualityLevel(int index) { myLevel = index; }
		public static int GetQualityLevel() { return myLevel; }
	}

	public static class Screen
	{
		/// <summary>
		/// These stay fixed unless code assigns them; in Unity, width and height report the actual
		/// screen or window size.
		/// </summary>
		public static int width = 1920, height = 1080;
		public static bool fullScreen = true;
	}

	public static class Application
	{
		static string myDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TetraDungeon");

		public static bool QQuitRequested;

		public static string persistentDataPath
		{
			get { return myDataPath; }
			// Unity's persistentDataPath is read-only; this setter also drops the cached
			// PlayerPrefs so they reload from the new folder.
			set { myDataPath = value; PlayerPrefs.forget(); }
		}

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }

		/// <summary>
		/// Only sets a flag that PlayerLoop.Run stops on; Unity shuts the player down.
		/// </summary>
		public static void Quit() { QQuitRequested = true; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	public static class SceneManager
	{
		// Loads at the start of the next frame
		public static void LoadScene(int sceneBuildIndex) { PlayerLoop.loadScene(sceneBuildIndex); }
		public static Scene GetActiveScene() { return new Scene() { buildIndex = PlayerLoop.ourSceneIndex }; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	// A service stand-in: the event goes to the output
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("[analytics] " + customEventName + " " + string.Join(", ", eventData.Select(kvp => kvp.Key + "=" + kvp.Value)));
			return AnalyticsResult.Ok;
		}
	}
}
