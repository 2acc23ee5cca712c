/*
 * The host: starts the game, turns commands into a finger's taps and drags on named objects, runs frames and
 * prints the scene as text in place of a screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Acts as one finger: a gesture presses on one frame, moves over later ones, lifts on another, and
/// then Pause idle frames follow, while Run maps typed lines onto these calls.
/// </summary>
public static class Host
{
	/// <summary>Frames that run after each gesture, as a person's pause.</summary>
	public const int Pause = 60;

	/// <summary>
	/// Register must fill Engine.Scenes before LoadScene asks for "Start"; two frames then run
	/// before the first command is read.
	/// </summary>
	public static void Start()
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene("Start");
		Frames(2);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Engine.Frame();
		}
	}

	/// <summary>An object by names from a scene root joined by "/"; a step "#N" is the Nth child.</summary>
	public static GameObject Find(string path)
	{
		// The first name picks the first scene root with that name; each later step is a child's
		// name, or "#N" for the child at index N, so "Canvas/#0" is the first child of Canvas.
		var parts = path.Split('/');
		var t = Engine.Roots.FirstOrDefault(r => r.name == parts[0])?.transform;
		foreach (var part in parts.Skip(1))
		{
			// After a missing step t stays null, and the throw below names the whole path; a
			// non-numeric step such as "#x" throws a FormatException instead.
			t = t == null ? null : part.StartsWith("#") ? Child(t, int.Parse(part.Substring(1))) : t.Find(part);
		}
		return t?.gameObject ?? throw new ArgumentException("no object at " + path);
	}

	static Transform Child(Transform t, int i) => i < t.childCount ? t.GetChild(i) : null;

	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	/// <summary>What a finger on the object touches: the object, or a stretched UI object drawn over it.</summary>
	static GameObject Touch(string path)
	{
		var target = Find(path);
		if (!target.activeInHierarchy)
		{
			throw new ArgumentException(path + " is not shown");
		}
		// A world object, one without a RectTransform, is reached through the camera's
		// Physics2DRaycaster, which must exist and be enabled; clearing the UI hit keeps any
		// canvas from claiming this touch.
		if (!(target.transform is RectTransform))
		{
			var raycaster = Camera.main.GetComponent<Physics2DRaycaster>();
			if (!raycaster || !raycaster.enabled)
			{
				throw new ArgumentException(path + " can't be touched now");
			}
			GraphicRaycaster.Hit = null;
			var world = target.transform.position - Camera.main.transform.position;
			// World units per pixel for an orthographic camera, which shows twice orthographicSize
			// in height: size 5 on a 1000-pixel screen gives 0.01, so an object 1.5 right of the
			// camera lands 150 pixels right of the centre.
			float unit = 2 * Camera.main.orthographicSize / Screen.height;
			Input.mousePosition = new Vector3(world.x / unit + Screen.width / 2f, world.y / unit + Screen.height / 2f, 0);
			return target;
		}
		// The chain runs from the topmost ancestor below the scene root down to the target; the
		// root itself is left out.
		var chain = new List<Transform>();
		for (var t = target.transform; t.parent != null; t = t.parent)
		{
			chain.Insert(0, t);
		}
		// At each level, a later sibling that is active, stretched over its parent and holding an
		// Image or Selectable lies on top and takes the touch; the last such sibling is the
		// topmost, and the highest level wins, so an open SharePanel catches a tap meant for
		// Canvas/GoodsFrame.
		foreach (var t in chain)
		{
			var cover = Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).Skip(t.GetSiblingIndex() + 1).LastOrDefault(s => s.gameObject.activeSelf && s is RectTransform r
				&& r.anchorMin == Vector2.zero && r.anchorMax == new Vector2(1, 1)
				&& (s.GetComponent<Image>() || s.GetComponent<Selectable>()));
			if (cover != null)
			{
				Console.WriteLine("(caught by " + PathOf(cover) + ")");
				target = cover.gameObject;
				break;
			}
		}
		// UI touches are handed over through GraphicRaycaster.Hit, not by position, so the pointer
		// just sits at the screen's centre.
		GraphicRaycaster.Hit = target;
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		return target;
	}

	/// <summary>Hands an event to the nearest object, from the target up, that has a handler for it.</summary>
	public static void Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call)
	{
		for (var t = target ? target.transform : null; t != null; t = t.parent)
		{
			var handlers = t.gameObject.GetComponents<T>();
			if (handlers.Length > 0)
			{
				foreach (var h in handlers)
				{
					call(h, data);
				}
				return;
			}
		}
	}

	static PointerEventData Data() => new PointerEventData(EventSystem.current) { position = Input.mousePosition, pressPosition = Input.mousePosition };

	/// <summary>
	/// Returning target relies on Engine.Frame running the callback before it returns.
	/// </summary>
	static GameObject Down(string path)
	{
		GameObject target = null;
		Engine.Frame(() =>
		{
			target = Touch(path);
			Input.downFrame = Time.frameCount;
			Send<IPointerDownHandler>(target, Data(), (h, d) => h.OnPointerDown(d));
		});
		return target;
	}

	/// <summary>
	/// Up and click go to the pressed object, whatever the pointer has moved over since; only Tap
	/// asks for the click.
	/// </summary>
	static void Up(GameObject target, bool click)
	{
		Engine.Frame(() =>
		{
			Send<IPointerUpHandler>(target, Data(), (h, d) => h.OnPointerUp(d));
			if (click)
			{
				Send<IPointerClickHandler>(target, Data(), (h, d) => h.OnPointerClick(d));
			}
		});
		Frames(Pause);
	}

	public static void Tap(string path) => Up(Down(path), true);

	public static void Drag(string path, float dx, float dy)
	{
		var target = Down(path);
		// Ten frames each move the pointer a tenth of the way: "drag PATH 100 -50" sends ten drags
		// with delta (10, -5) and lifts 100 pixels right of and 50 below the press.
		for (int i = 0; i < 10; i++)
		{
			Engine.Frame(() =>
			{
				var data = Data();
				data.delta = new Vector2(dx / 10, dy / 10);
				data.position = Input.mousePosition += (Vector3)data.delta;
				Send<IDragHandler>(target, data, (h, d) => h.OnDrag(d));
			});
		}
		Up(target, false);
	}

	/// <summary>Drags the object onto the trash and lifts there: down, enter the trash, up, leave the trash.</summary>
	public static void Trash(string path)
	{
		var target = Down(path);
		var trash = GameObject.Find("DeleteTrigger");
		// Shown means the trash's tween has played to its end; if it has not, the object is still
		// pressed and lifted.
		bool shown = trash && trash.GetComponent<DOTweenAnimation>().atEnd;
		if (!shown)
		{
			Console.WriteLine("(the trash is not shown)");
		}
		else
		{
			// Enter comes on its own frame before the lift, so the trash has the finger over it
			// when the object is let go; exit follows the Pause frames that Up runs.
			Engine.Frame(() => Send<IPointerEnterHandler>(trash, Data(), (h, d) => h.OnPointerEnter(d)));
		}
		Up(target, false);
		if (shown)
		{
			Engine.Frame(() => Send<IPointerExitHandler>(trash, Data(), (h, d) => h.OnPointerExit(d)));
		}
	}

	/// <summary>Two fingers on the object, then a pinch (fingers apart by D pixels, or together) or a twist.</summary>
	public static void Gesture(string path, Action<float> raise, float amount)
	{
		var target = Down(path);
		// The amount comes in ten equal parts: "pinch PATH 50" raises ten outward pinches of 5.
		for (int i = 0; i < 10; i++)
		{
			Engine.Frame(() => raise(amount / 10));
		}
		Up(target, false);
	}

	public static void Scroll(string path, float dy)
	{
		var rect = Find(path).GetComponent<ScrollRect>();
		// Nothing is pressed and no Pause follows: the content moves up by dy and onValueChanged
		// gets its new position.
		Engine.Frame(() =>
		{
			rect.content.anchoredPosition += new Vector2(0, dy);
			rect.onValueChanged.Invoke(rect.content.anchoredPosition);
		});
	}

	/// <summary>The scene, or one object's subtree, one object a line, with what a screen would show.</summary>
	public static string Show(string path = null)
	{
		var text = new StringBuilder();
		foreach (var root in path == null ? Engine.Roots.ToList() : new List<GameObject> { Find(path) })
		{
			Describe(root.transform, 0, text);
		}
		return text.ToString();
	}

	static string Name(Sprite s) => s == null ? "-" : s.texture != null ? $"picture {s.texture.width}x{s.texture.height}" : string.IsNullOrEmpty(s.name) ? "blank" : s.name;

	static void Describe(Transform t, int depth, StringBuilder text)
	{
		// Each level adds two spaces of indent, and only values that differ from a fresh object
		// are printed; rot gives only the z angle.
		var line = new StringBuilder(new string(' ', depth * 2) + t.name);
		if (!t.gameObject.activeSelf) line.Append(" [inactive]");
		if (t.localPosition != Vector3.zero) line.Append(" pos=" + t.localPosition);
		if (t.localScale != Vector3.one) line.Append(" scale=" + t.localScale);
		if (t.localEulerAngles != Vector3.zero) line.Append(" rot=" + t.localEulerAngles.z);
		foreach (var c in t.gameObject.GetComponents<Component>())
		{
			if (c is Behaviour b && !b.enabled) line.Append($" {c.GetType().Name}=off");
			switch (c)
			{
				case SpriteRenderer r:
					if (r.sprite != null) line.Append(" sprite=" + Name(r.sprite));
					if ((Color32)r.color is var col && col.ToString() != "#FFFFFFFF") line.Append(" color=" + col);
					if (r.sortingOrder != 0) line.Append(" order=" + r.sortingOrder);
					if (r.sortingLayerName != "Default") line.Append(" layer=" + r.sortingLayerName);
					break;
				case SortingGroup g:
					line.Append(" group=" + g.sortingOrder);
					break;
				case Image i when i.sprite != null:
					line.Append(" image=" + Name(i.sprite));
					break;
				case Toggle tg:
					line.Append(tg.isOn ? " on" : " off");
					break;
				case Button bt when !bt.interactable:
					line.Append(" disabled");
					break;
				case DOTweenAnimation tw:
					line.Append(tw.atEnd ? " tween=end" : " tween=start");
					break;
			}
		}
		text.AppendLine(line.ToString());
		for (int i = 0; i < t.childCount; i++)
		{
			Describe(t.GetChild(i), depth + 1, text);
		}
	}

	/// <summary>Runs one typed line; false at "quit".</summary>
	public static bool Run(string line)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		// Num counts from the end, and PathBefore rejoins the words between the command and its
		// trailing numbers with single spaces, so "drag Main Camera 30 -20" gives the path "Main
		// Camera", dx 30 and dy -20.
		float Num(int fromEnd) => float.Parse(words[words.Length - fromEnd], CultureInfo.InvariantCulture);
		string PathBefore(int numbers) => string.Join(" ", words.Skip(1).Take(words.Length - 1 - numbers));
		try
		{
			switch (words[0])
			{
				case "quit": return false;
				case "tap": Tap(PathBefore(0)); break;
				case "drag": Drag(PathBefore(2), Num(2), Num(1)); break;
				case "trash": Trash(PathBefore(0)); break;
				case "pinch": Gesture(PathBefore(1), EasyTouch.RaisePinch, Num(1)); break;
				case "twist": Gesture(PathBefore(1), EasyTouch.RaiseTwist, Num(1)); break;
				case "scroll": Scroll(PathBefore(1), Num(1)); break;
				case "wait": Frames((int)Num(1)); break;
				case "show": Console.Write(Show(words.Length > 1 ? PathBefore(0) : null)); break;
				default: Console.WriteLine("error: unknown command " + words[0] + " (tap, drag, trash, pinch, twist, scroll, wait, show, quit)"); break;
			}
		}
		catch (Exception e)
		{
			// Find and Touch report bad paths as ArgumentExceptions, which print as just their
			// message; any other failure, such as a missing number, prints in full.
			Console.WriteLine("error: " + (e is ArgumentException ? e.Message : e.ToString()));
		}
		return true;
	}
}
