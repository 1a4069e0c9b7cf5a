/*
 * Drives a Missions component from text commands. Main loads the mission named on the command line
 * and then hands each input line to Host.Run, which changes the scene, plays one frame and returns
 * a one-line summary of what is visible. Load builds a fresh scene, assigns its objects to the
 * fields of Missions and calls Start. Frame sets Time.deltaTime, calls Update and then resumes
 * coroutines, in that order. The scene list, Time and PlayerPrefs are static, so a load clears the
 * scene but keeps saved ints and the level profile.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MadLevelManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The example host: builds the scene that the inspector fields of Missions name, loads a mission
/// and plays frames of 1/50 s, as the engine does. Each typed line stands for what the rest of the
/// game does; after it, one frame plays and one line tells what a player sees.
/// </summary>
public class Host
{
	/// <summary>
	/// Fixed frame length in unscaled seconds; Play divides a wait by it, so 2.5 s gives 125
	/// frames.
	/// </summary>
	const float frame = 0.02f;
	/// <summary>
	/// Set by Load; every command other than load reads it, so Main and the tests always load
	/// first.
	/// </summary>
	public Missions missions;

	public string Run(string line)
	{
		// Removing empty entries makes repeated spaces harmless; argument stays null unless
		// exactly two words came, so a command takes at most one argument.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string word = words.Length > 0 ? words[0] : "";
		string argument = words.Length == 2 ? words[1] : null;
		float seconds;
		int number;
		// The invariant culture makes 2.5 mean two and a half seconds on any locale; both parses
		// fail on a null argument, which keeps wait, target, power and hit from running without
		// one.
		bool isSeconds = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
		bool isNumber = int.TryParse(argument, out number);
		if (word == "load" && argument != null)
		{
			Load(argument);
		}
		else if (word == "wait" && isSeconds)
		{
			Play(seconds);
		}
		else if (word == "target" && isNumber)
		{
			missions.UpdateTarget(number);
		}
		else if (word == "power" && isNumber)
		{
			missions.UpdatePower(number);
		}
		else if (word == "hit" && isNumber)
		{
			// A new object on the given layer represents whatever the player touched; it joins the
			// scene list like any other GameObject.
			GameObject contact = new GameObject("contact");
			contact.layer = number;
			Call("OnControllerColliderHit", new ControllerColliderHit { gameObject = contact });
		}
		else if (word == "die" && words.Length == 1)
		{
			// Sets n directly; after the next frame the player plays death, and n is back at 0 two
			// seconds later.
			missions.n = 1;
		}
		else
		{
			// Unreadable lines return before Frame, so no time passes and the scene is left as it
			// was.
			return "can't read: " + line;
		}
		// Every accepted command plays one more frame, so wait 2 plays 101 frames in all and load
		// runs Start followed by one Update.
		Frame();
		return Seen();
	}

	/// <summary>
	/// Loads the mission in a new scene; PlayerPrefs and the level profile stay.
	/// </summary>
	void Load(string mission)
	{
		// Clearing the static list first means Seen's ragdoll search finds only clones made since
		// this load.
		GameObject.scene.Clear();
		// Undoes a pause left by the previous mission; with timeScale 0, Frame would keep
		// producing a deltaTime of 0.
		Time.timeScale = 1;
		MadLevel.arguments = mission;
		MadLevel.currentLevelName = mission;
		missions = With<Missions>("missions");
		missions.rhino = With<Animation>("player").transform;
		missions.german = With<Animation>("german").gameObject;
		// The power test expects its ragdoll at exactly this spot.
		missions.german.transform.position = new Vector3(5, 0, 5);
		missions.german1 = new GameObject("german1");
		missions.ragdoll = new GameObject("ragdoll");
		missions.joysticks = new GameObject("joysticks");
		missions.cam = With<Camera>("cam");
		missions.cam2 = With<Camera>("cam2");
		// Seen lists active members by index into these arrays, so enemies 4,5,6,7 means enemy4
		// through enemy7.
		missions.enemy = Objects("enemy", 20);
		missions.soliders = Objects("solider", 11);
		missions.setpower = Objects("setpower", 10);
		missions.targettext = Objects("targettext", 4);
		missions.arowLoc = Objects("arowLoc", 4);
		for (int i = 0; i < 4; i++)
		{
			// Arrow spots sit at x = 10, 20, 30 and 40; on M2 the player starts at (10, 0, 0).
			missions.arowLoc[i].transform.position = new Vector3(10 * (i + 1), 0, 0);
		}
		missions.Canvases = Array.ConvertAll(Objects("canvas", 9), canvas => canvas.AddComponent<Canvas>());
		missions.scoretext = With<Text>("scoretext");
		missions.timerText = With<GUIText>("timerText");
		missions.targets = 4;
		// Start is called only after every field above is set.
		Call("Start");
	}

	void Play(float seconds)
	{
		// Rounds to whole frames, so wait 0 or a negative wait plays none; frames are counted in
		// unscaled time, so a pause still uses up frames, each with deltaTime 0.
		for (int i = (int)Math.Round(seconds / frame); i > 0; i--)
		{
			Frame();
		}
	}

	void Frame()
	{
		// After a pause, Update and the coroutine waits both see 0 and the scene stays frozen.
		Time.deltaTime = frame * Time.timeScale;
		Call("Update");
		// Coroutines resume after Update; a WaitForSeconds yielded during this Update already
		// loses this frame's deltaTime.
		missions.RunCoroutines();
	}

	// Start, Update and OnControllerColliderHit are private: the engine calls them by name.
	void Call(string name, params object[] arguments)
	{
		typeof(Missions).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(missions, arguments);
	}

	string Seen()
	{
		Missions m = missions;
		// Instantiate names copies with a (Clone) suffix, so ragdolls are found by that name in
		// the scene list.
		string ragdolls = string.Join(" ", GameObject.scene.Where(g => g.name == "ragdoll(Clone)").Select(g => Place(g.transform)));
		// Labels come in a fixed order with " | " between them; the tests match these fragments,
		// so renaming or reordering a label breaks them.
		return m.timerText.text + " | score " + m.scoretext.text + " | canvases " + Shown(m.Canvases, c => c.enabled)
			+ " | health " + Shown(m.setpower, g => g.activeSelf) + " | targets " + Shown(m.targettext, g => g.activeSelf)
			+ " | enemies " + Shown(m.enemy, g => g.activeSelf) + " | soldiers " + Shown(m.soliders, g => g.activeSelf)
			+ " | player " + Place(m.rhino) + " | camera " + (m.cam2.enabled ? "cam2" : m.cam.enabled ? "cam" : "none")
			+ " | joysticks " + (m.joysticks.activeSelf ? "on" : "off") + " | player plays " + (m.rhino.animation.playing ?? "none")
			+ " | german plays " + (m.german.animation.playing ?? "none") + " | german1 " + (m.german1.activeSelf ? "on" : "off")
			+ " | ragdolls " + (ragdolls == "" ? "none" : ragdolls) + " | TotalScore " + PlayerPrefs.GetInt("TotalScore")
			+ " | completed " + (MadLevelProfile.IsCompleted(MadLevel.currentLevelName) ? "yes" : "no")
			+ (Time.timeScale == 0 ? " | paused" : "");
	}

	static string Shown<T>(T[] items, Func<T, bool> shown)
	{
		// Lists indices rather than names: {off, on, on} gives 1,2.
		string list = string.Join(",", Enumerable.Range(0, items.Length).Where(i => shown(items[i])));
		return list == "" ? "none" : list;
	}

	static string Place(Transform transform)
	{
		return "(" + transform.position.x + ", " + transform.position.y + ", " + transform.position.z + ")";
	}

	static T With<T>(string name) where T : Component, new()
	{
		return new GameObject(name).AddComponent<T>();
	}

	static GameObject[] Objects(string name, int count)
	{
		GameObject[] objects = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			// The index is appended to each name, so Objects("enemy", 3) gives enemy0, enemy1 and
			// enemy2.
			objects[i] = new GameObject(name + i);
		}
		return objects;
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length != 1)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- MISSION");
			return 1;
		}
		Host host = new Host();
		Console.WriteLine(host.Run("load " + args[0]));
		string line;
		// Reads until the end of input, printing one summary or a can't read message per line.
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine(host.Run(line));
		}
		return 0;
	}
}
