// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement):
// not the engine, only the members that the game's scripts call and what the host's part (example/) needs to run a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		bool destroyed;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		public static void Destroy(Object o) {
			// The object is marked dead at once here, while Unity destroys it only after the
			// current frame's update.
			o.destroyed = true;
			if (o is GameObject g) g.components.ForEach(c => c.destroyed = true);
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; }
		public bool activeInHierarchy { get { return activeSelf && this; } }

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			all.Add(this);
		}

		public static GameObject Find(string name) {
			return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this, name = name };
			components.Add(component);
			if (activeSelf) Wake(new List<Component> { component });
			return component;
		}

		// As in Unity: becoming active runs Awake (once) and OnEnable, then Start (once).
		public void SetActive(bool value) {
			bool waking = value && !activeSelf;
			activeSelf = value;
			if (waking) Wake(components.ToList());
		}

		static void Wake(List<Component> woken) {
			foreach (MonoBehaviour b in woken.OfType<MonoBehaviour>()) {
				if (!b.awoken) b.Call("Awake");
				b.awoken = true;
				b.Call("OnEnable");
			}
			foreach (MonoBehaviour b in woken.OfType<MonoBehaviour>()) {
				// Start runs right away here, unlike Unity, which calls it just before the
				// object's first frame update.
				if (!b.started) b.Call("Start");
				b.started = true;
			}
		}

		public void SendMessage(string methodName, params object[] value) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		internal void Call(string methodName, params object[] value) {
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// A method the behaviour lacks is skipped silently, while Unity's SendMessage by
			// default logs an error when no component on the object has the method.
			if (m != null) m.Invoke(this, value);
		}
	}

	// Stand-in for the engine's frame loop: the host's part runs the frames.
	public static class Host {
		static List<Action> next = new List<Action>();

		internal static void Later(Action action) { next.Add(action); }

		public static void RunFrame() {
			List<Action> now = next;
			next = new List<Action>();
			now.ForEach(a => a());
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in memory for this process, while Unity's PlayerPrefs are saved on the
		/// device.
		/// </summary>
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) { return ints.TryGetValue(key, out int value) ? value : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	// The device: the host's part may set it.
	public static class Application {
		public static RuntimePlatform platform { get; set; } = OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability { get; set; } = NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
	}

	// A blank placeholder clip: it has a name and no sound.
	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip) { Debug.Log("PlayOneShot: " + clip.name + " (blank placeholder clip)"); }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Loading a scene destroys every object of the scene before.
		public static void LoadScene(string sceneName) {
			// The scene changes at once here, while Unity finishes LoadScene on the next frame.
			Debug.Log("LoadScene: " + sceneName);
			GameObject.all.ForEach(Object.Destroy);
			GameObject.all.Clear();
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }

		void OnEnable() { current = this; }

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}
}
