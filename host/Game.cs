// The host: does what Unity does for this game and no more. It builds the scene that Unity would load
// (a main camera, the event system, Startup, the path manager, the stamina panel, the skybox and the input listeners), runs frames at a
// fixed simulated 60 fps and drives the game with the commands a player would give.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BellaLix.Host
{
	/// <summary>
	/// Drives the game as a player would. Each command ends with one or more simulated frames, so
	/// its effects are already in the scene when the next command runs.
	/// </summary>
	public class Game
	{
		public const float frameTime = 1f / 60f;

		/// <summary>
		/// Starts the game on a fresh scene. With a prefs path, PlayerPrefs are kept there (a test's own file);
		/// fresh clears them first.
		/// </summary>
		public Game(string prefsPath = null, bool fresh = false)
		{
			// The path is set before DeleteAll, so a fresh start clears the test's own file rather
			// than the default one.
			if(prefsPath != null) PlayerPrefs.path = prefsPath;
			if(fresh) PlayerPrefs.DeleteAll();

			Simulation.Reset();
			BuildScene();
			// One frame runs before the first command, so the first command never acts on a scene
			// that has not yet had a frame.
			Frame();
		}

		/// <summary>
		/// The scene as Unity loads it: every object is there before the first Awake, which runs in scene order.
		/// </summary>
		protected void BuildScene()
		{
			var scene = new GameObject("Scene");
			// The root stays inactive while children are added, so no Awake runs until every
			// object exists. Activating it runs them in the order added.
			scene.SetActive(false);

			var camera = Add<Camera>(scene, "Main Camera");
			camera.tag = "MainCamera";
			Add<EventSystem>(scene, "EventSystem");
			Add<Startup>(scene, "Startup");
			Add<OdysseyPathManager>(scene, "OdysseyPathManager");
			Add<StaminaUIManager>(scene, "StaminaUIManager");
			Add<ColorSkybox>(scene, "ColorSkybox");
			Add<KeyboardInputListener>(scene, "KeyboardInputListener");
			Add<TouchInputListener>(scene, "TouchInputListener");

			scene.SetActive(true);
		}

		protected static T Add<T>(GameObject scene, string name) where T : Component
		{
			var gameObject = new GameObject(name);
			gameObject.transform.SetParent(scene.transform);
			return gameObject.AddComponent<T>();
		}

		public void Frame()
		{
			Simulation.RunFrame(frameTime);
		}

		public void Wait(float seconds)
		{
			// Rounded to whole frames: 0.1 s is 6 frames, and anything under half a frame is none.
			int frames = Mathf.RoundToInt(seconds / frameTime);
			for(int i = 0; i < frames; i++) Frame();
		}

		public void Key(string key)
		{
			// Other names are parsed case-insensitively against KeyCode. An unknown name throws,
			// and Run reports that as an error.
			var code = key == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), key, true);
			// The key reads as held for exactly one frame, then released for one.
			Input.SetKey(code, true);
			Frame();
			Input.SetKey(code, false);
			Frame();
		}

		/// <summary>
		/// "Type.Method" presses a button that the scene or a prefab held with no field in the code: it calls the public handler
		/// (named ...Clicked or ...Pressed) on the active Type component, unless a button field carries it or its UIBlock is not
		/// interactive; "NAME" clicks the button on the active GameObject NAME (or "PARENT/NAME"; the number-th of those that share
		/// it), as the event system does.
		/// </summary>
		public void Click(string target, int number = 1)
		{
			// With no dot, or only a leading one, the target is taken as a GameObject name.
			int dot = target.LastIndexOf('.');
			if(dot > 0)
			{
				string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
				var component = ActiveComponents().FirstOrDefault(c => c.GetType().Name == typeName);
				if(component == null) throw new InvalidOperationException("No active " + typeName);
				// Only a public, parameterless overload qualifies.
				var method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
				if(method == null || !(methodName.EndsWith("Clicked") || methodName.EndsWith("Pressed"))) throw new InvalidOperationException("Refused: " + target + " is no button's handler");
				// A handler wired to a button field must be reached through that button, so the
				// button's own checks still apply.
				if(CarriedByAButtonField(component, method)) throw new InvalidOperationException("Refused: a button field carries " + target + "; click that button");
				var block = component.GetComponentInParent<UserInterface.UIBlock>();
				if(block != null && !block.interactive) throw new InvalidOperationException("Refused: " + target + " is on a block that is not interactive");
				method.Invoke(component, null);
			}
			else
			{
				// Matching "/" + target matches whole name segments, so "PARENT/NAME" works and
				// "AME" does not match "NAME". Distinct counts an object with several click
				// handlers once. A number of 1 or less picks the first.
				var button = ActiveComponents().Where(c => c is IPointerClickHandler && Path(c.transform).EndsWith("/" + target))
					.Select(c => c.gameObject).Distinct().Skip(number - 1).FirstOrDefault();
				if(button == null) throw new InvalidOperationException("No active button " + target + (number > 1 ? " " + number : ""));
				// Every click handler on the chosen object receives the click, as the event system
				// would deliver it.
				foreach(var handler in button.GetComponents<Component>().OfType<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData(EventSystem.current));
			}
			Frame();
		}

		/// <summary>
		/// A finger put down at screen point x y, moved by dx dy over a few frames, and lifted: Input's touch, which Lean Touch reads.
		/// </summary>
		public void Drag(float x, float y, float dx, float dy)
		{
			const int steps = 10;
			// Uses i <= steps, so the touch is down for 11 frames, from the start point to the end
			// point inclusive. With dx 100 it moves 10 px per frame.
			for(int i = 0; i <= steps; i++)
			{
				Input.SetTouch(new Vector2(x + dx * i / steps, y + dy * i / steps), true);
				Frame();
			}
			// The finger lifts at the end point, one frame after the last move.
			Input.SetTouch(new Vector2(x + dx, y + dy), false);
			Frame();
		}

		/// <summary>
		/// Each open window (in brackets), and each active GameObject that shows text or is a button, with its text:
		/// what the screen shows.
		/// </summary>
		public string Screen()
		{
			var lines = new StringBuilder();
			lines.AppendLine("screen: " + ScreenManager.instance.current);
			foreach(var component in ActiveComponents())
			{
				// Only a string property named "text" counts.
				var textProperty = component.GetType().GetProperty("text", typeof(string));
				bool isButton = component is IPointerClickHandler;
				if(component is UserInterface_Old.UIWindow || component is UserInterface.UIBlock)
				{
					lines.AppendLine("(" + component.gameObject.name + ")");
				}
				else if(isButton)
				{
					lines.AppendLine("[" + component.gameObject.name + "]");
				}
				else if(textProperty != null && (component is TextMesh || component is UnityEngine.UI.Graphic))
				{
					var text = textProperty.GetValue(component) as string;
					if(!string.IsNullOrEmpty(text)) lines.AppendLine(component.gameObject.name + ": " + text);
				}
			}
			return lines.ToString();
		}

		static bool CarriedByAButtonField(Component component, MethodInfo method)
		{
			// DeclaredOnly with NonPublic does not return a base class's private fields, so each
			// type in the chain is searched itself.
			for(var type = component.GetType(); type != null; type = type.BaseType)
			{
				foreach(var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A button type without a "callback" property never counts. The same method
					// bound to another instance does not count either.
					if(field.GetValue(component) is IPointerClickHandler button && button.GetType().GetProperty("callback")?.GetValue(button) is Delegate callback
						&& callback.Method == method && callback.Target == component) return true;
				}
			}
			return false;
		}

		static string Path(Transform transform)
		{
			// The path always starts with "/", e.g. "/Scene/Startup".
			return (transform.parent == null ? "" : Path(transform.parent)) + "/" + transform.gameObject.name;
		}

		protected IEnumerable<Component> ActiveComponents()
		{
			// Non-Behaviour components such as Transform count by their object's activity alone.
			return UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled));
		}

		/// <summary>
		/// Reads one command a line until quit or the end of input; returns false on quit.
		/// </summary>
		public bool Run(string line, TextWriter output)
		{
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// A blank line prints nothing, not even "ok".
			if(words.Length == 0) return true;
			try
			{
				switch(words[0])
				{
					// Missing arguments throw IndexOutOfRange and are reported by the general
					// catch.
					case "wait": Wait(ParseFloat(words[1])); break;
					case "key": Key(words[1]); break;
					case "click": Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1); break;
					case "drag": Drag(ParseFloat(words[1]), ParseFloat(words[2]), ParseFloat(words[3]), ParseFloat(words[4])); break;
					case "screen": output.Write(Screen()); break;
					case "quit": return false;
					default: output.WriteLine("unknown command: " + words[0]); break;
				}
			}
			catch(InvalidOperationException e)
			{
				output.WriteLine("error: " + e.Message);
			}
			catch(Exception e)
			{
				// Handlers called through Invoke have their exceptions wrapped, so the inner one
				// is shown.
				output.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
			}
			// "ok" follows every command, failed ones included, so a reader can tell where each
			// reply ends.
			output.WriteLine("ok " + line.Trim());
			// The game's own quit request ends the loop as well.
			return !Application.quitRequested;
		}

		static float ParseFloat(string word)
		{
			// Invariant culture, so "0.5" parses the same in every locale.
			return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			var game = new Game();
			string line;
			while((line = Console.ReadLine()) != null)
			{
				if(!game.Run(line, Console.Out)) break;
			}
		}
	}
}
