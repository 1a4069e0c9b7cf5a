// Stand-in for the Unity engine and its UI, which are not here: only the types and members that
// src/Missions.cs uses, and what a host needs to build a scene and drive it frame by frame. It
// renders nothing; it keeps the scene's state so that a host can show what a player would see.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class HideInInspector : Attribute
	{
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion
	{
	}

	public static class Time
	{
		// The host sets deltaTime each frame to the frame's time times timeScale.
		public static float deltaTime, timeScale = 1;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key)
		{
			int value;
			ints.TryGetValue(key, out value);
			return value;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}
	}

	public class Object
	{
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}
	}

	public class GameObject : Object
	{
		// Every GameObject of the loaded scene; a host clears it when it loads a new one.
		public static readonly List<GameObject> scene = new List<GameObject>();
		public string name;
		public int layer;
		public bool activeSelf = true;
		public readonly Transform transform;
		readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Animation animation
		{
			get { return gameObject.animation; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Canvas : Behaviour
	{
	}

	public class Camera : Behaviour
	{
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	public class Animation : Behaviour
	{
		// The name last handed to Play, so a host can show what plays.
		public string playing;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (!states.ContainsKey(name))
				{
					states[name] = new AnimationState();
				}
				return states[name];
			}
		}

		public void Play(string name)
		{
			playing = name;
		}
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	public class ControllerColliderHit
	{
		public GameObject gameObject;
	}

	public class WaitForSeconds
	{
		// What is left of the wait, in scaled time.
		public float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		readonly List<IEnumerator> coroutines = new List<IEnumerator>();

		/// <summary>
		/// Runs the routine to its first yield now, and keeps it for RunCoroutines.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				coroutines.Add(routine);
			}
		}

		/// <summary>
		/// The engine's part after each frame's Update: resumes each routine whose wait has run out.
		/// </summary>
		public void RunCoroutines()
		{
			foreach (IEnumerator routine in coroutines.ToArray())
			{
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				if (wait != null && (wait.seconds -= Time.deltaTime) > 0)
				{
					continue;
				}
				if (!routine.MoveNext())
				{
					coroutines.Remove(routine);
				}
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}
}
