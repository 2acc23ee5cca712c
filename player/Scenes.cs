/*
 * The Start and Main scenes and their prefabs, built in code with the objects, components, inspector values
 * and button wiring that Unity would load from the scene files (see scene-notes). Art is blank placeholders.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// LoadScene finds the builders under these names; each builder creates its scene's objects
	/// from scratch and wires them together.
	/// </summary>
	public static void Register()
	{
		Engine.Scenes["Start"] = BuildStart;
		Engine.Scenes["Main"] = BuildMain;
	}

	/// <summary>
	/// SetParent with false keeps the local position, rotation and scale, so objects sit where the
	/// builders put them relative to their parent.
	/// </summary>
	static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// The RectTransform is what marks a UI object: Host.Touch sends taps on UI objects through the
	/// canvas and taps on others through the camera.
	/// </summary>
	static GameObject UI(string name, Transform parent, params Type[] components)
	{
		return Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
	}

	/// <summary>Stretched over its parent: anchors 0,0 to 1,1.</summary>
	static GameObject Cover(GameObject go)
	{
		var rect = (RectTransform)go.transform;
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = new Vector2(1, 1);
		return go;
	}

	/// <summary>
	/// Listeners run in the order given; none need be given, as for the stars.
	/// </summary>
	static Button Btn(string name, Transform parent, params UnityAction[] onClick)
	{
		var button = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		Array.ForEach(onClick, button.onClick.AddListener);
		return button;
	}

	/// <summary>
	/// The tween begins at its start, so Show reports tween=start until something plays it.
	/// </summary>
	static DOTweenAnimation Tween(GameObject go) => go.AddComponent<DOTweenAnimation>();

	static Sprite Art(string name) => new Sprite { name = name };

	/// <summary>
	/// AdManager sits in its own root; StartBtn is wired to the canvas's StartUIController and
	/// TestAdBtn to AdManager.
	/// </summary>
	static void BuildStart()
	{
		var ads = new GameObject("AdManager", typeof(AdManager)).GetComponent<AdManager>();
		var canvas = UI("Canvas", null, typeof(GraphicRaycaster), typeof(StartUIController)).transform;
		Btn("StartBtn", canvas, canvas.GetComponent<StartUIController>().OnStartBtnClick);
		Btn("TestAdBtn", canvas, ads.TestAdBtnClick);
	}

	/// <summary>A prefab's item with a locked mask over it: "Toggle" or "Button", then "LockedMask".</summary>
	static GameObject Item(string name, Transform prefabs, params Type[] inner)
	{
		var root = UI(name, prefabs);
		var first = UI(inner.Contains(typeof(Toggle)) ? "Toggle" : "Button", root.transform, inner);
		if (first.GetComponent<Toggle>())
		{
			UI("Background", first.transform, typeof(Image));
		}
		Cover(UI("LockedMask", root.transform, typeof(Image), typeof(Button))).SetActive(false);
		return root;
	}

	static GameObject Body(Transform prefabs, Sprite[] skin, Sprite upper, Sprite lower)
	{
		// The BoxCollider2D lets the camera's raycaster find the body. In each slot list the first
		// name is the group and the rest are its slots; a name ending in "*" also gets Base, Line
		// and Subline children, so "Bangs*" yields Hair/Bangs/Base, Hair/Bangs/Line and
		// Hair/Bangs/Subline.
		var body = Obj("Body", prefabs, typeof(Recorder), typeof(InteractionController), typeof(SortingGroup), typeof(BoxCollider2D));
		string[][] slots =
		{
			new[] { "Faces", "Skin*", "Brow", "Eye", "Mouth", "FaceDecoration" },
			new[] { "Hair", "Bangs*", "Other*" },
			new[] { "Clothes", "Upper*", "Lower*", "Pants*", "Dress*", "Outer*" },
			new[] { "Ornaments", "Glasses" },
		};
		foreach (var group in slots)
		{
			var part = Obj(group[0], body.transform).transform;
			foreach (var s in group.Skip(1))
			{
				var slot = Obj(s.TrimEnd('*'), part, typeof(SpriteRenderer)).transform;
				if (s.EndsWith("*"))
				{
					foreach (var layer in new[] { "Base", "Line", "Subline" })
					{
						Obj(layer, slot, typeof(SpriteRenderer));
					}
				}
			}
		}
		// Eye has no layers of its own; LeftEye and RightEye each get four renderers under it.
		var faces = body.transform.Find("Faces/Eye");
		foreach (var side in new[] { "LeftEye", "RightEye" })
		{
			var eye = Obj(side, faces, typeof(SpriteRenderer)).transform;
			foreach (var layer in new[] { "Base1", "Base2", "Subline1", "Subline2" })
			{
				Obj(layer, eye, typeof(SpriteRenderer));
			}
		}
		// The Outer slot also gets a Pose with three renderers, filled from the Normal pose
		// resource.
		var pose = Obj("Pose", body.transform.Find("Clothes/Outer")).transform;
		var normal = Resources.Load<Pose>("Pose/Normal");
		Obj("Base", pose, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = normal.Base;
		Obj("Line", pose, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = normal.Line;
		Obj("Subline", pose, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = normal.Subline;
		// The first three children of Skin are Base, Line and Subline, in that order, so skin must
		// hold at least three sprites, which are matched by index.
		var skinSlot = body.transform.Find("Faces/Skin");
		for (int i = 0; i < 3; i++)
		{
			skinSlot.GetChild(i).GetComponent<SpriteRenderer>().sprite = skin[i];
		}
		// The Upper and Lower sprites go on each slot's own renderer, not on its layers.
		body.transform.Find("Clothes/Upper").GetComponent<SpriteRenderer>().sprite = upper;
		body.transform.Find("Clothes/Lower").GetComponent<SpriteRenderer>().sprite = lower;
		Obj("SelectedBox", body.transform, typeof(SpriteRenderer)).SetActive(false);
		return body;
	}

	static ColorBox Box(string name, Transform parent, GameObject lumpPrefab, string dir, params Type[] trigger)
	{
		// The trigger types come before ToggleGroup and ColorBox. dir is null for the two main
		// boxes and LeftEye or RightEye for the eye boxes, which are the names of eye objects that
		// Body builds.
		var box = UI(name, parent, trigger.Concat(new[] { typeof(ToggleGroup), typeof(ColorBox) }).ToArray());
		UI("Content", UI("Viewport", UI("Scroll View", box.transform).transform).transform);
		var colorBox = box.GetComponent<ColorBox>();
		colorBox.LumpPrefab = lumpPrefab;
		colorBox.dir = dir;
		return colorBox;
	}

	static void BuildMain()
	{
		// The camera's raycaster starts disabled, so Host.Touch refuses world objects until
		// something turns it on; UIController and HelpInfo both get it below.
		var camera = Obj("Main Camera", null, typeof(Camera), typeof(Physics2DRaycaster));
		camera.transform.localPosition = new Vector3(0, 0, -10);
		var raycaster = camera.GetComponent<Physics2DRaycaster>();
		raycaster.enabled = false;
		var background = Obj("Background", null, typeof(SpriteRenderer));
		background.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
		var character = Obj("Character", null).transform;
		var decorations = Obj("Decorations", null).transform;
		// Prefabs live under an inactive store that is taken out of Engine.Roots, so Show and Find
		// never reach them and they appear only through copies.
		var store = new GameObject("Prefabs");
		store.SetActive(false);
		Engine.Roots.Remove(store);
		var prefabs = store.transform;

		var skin = new[] { Art("skin_base"), Art("skin_line"), Art("skin_subline") };
		var bodyPrefab = Body(prefabs, skin, Art("upper_initial"), Art("lower_initial"));
		// The copy is renamed so that its path is Character/Body.
		var firstBody = UnityEngine.Object.Instantiate(bodyPrefab, character, false);
		firstBody.name = "Body";
		var sticker = Obj("Sticker", prefabs, typeof(SpriteRenderer), typeof(DecorationInteractionController));
		sticker.GetComponent<SpriteRenderer>().sortingLayerName = "Decoration";
		var toggleItem = Item("ThirItemToggle", prefabs, typeof(Toggle));
		var buttonItem = Item("ThirItemBtn", prefabs, typeof(Image), typeof(Button));
		var lumpItem = Item("Lump", prefabs, typeof(Toggle));

		var managers = Obj("Managers", null, typeof(Data), typeof(AudioManager), typeof(AudioSource), typeof(BodyController),
			typeof(DecorationController), typeof(UIController));
		var audio = managers.GetComponent<AudioManager>();
		audio.EffectSource = managers.GetComponent<AudioSource>();
		// Five short clips, each 4410 samples of one channel at 44100 Hz, which makes a tenth of a
		// second.
		audio.AudioEffects = new[] { "effect_button", "effect_choose", "effect_add", "effect_delete", "effect_kaca" }
			.Select(n => AudioClip.Create(n, 4410, 1, 44100, false)).ToArray();
		var bodies = managers.GetComponent<BodyController>();
		bodies.Body = firstBody.transform;
		bodies.InitalSkin = skin;
		// The initial clothes are read back from the copied body, so they are the sprites Body was
		// given.
		bodies.InitalUpper = firstBody.transform.Find("Clothes/Upper").GetComponent<SpriteRenderer>().sprite;
		bodies.InitalLower = firstBody.transform.Find("Clothes/Lower").GetComponent<SpriteRenderer>().sprite;
		var decorator = managers.GetComponent<DecorationController>();
		decorator.DecorationPrefabs = new[] { sticker, sticker };
		decorator.ParentTrans = new[] { Obj("Layer0", decorations).transform, Obj("Layer1", decorations).transform };

		var canvas = UI("Canvas", null, typeof(GraphicRaycaster), typeof(CheckUIObject)).transform;
		var check = canvas.GetComponent<CheckUIObject>();
		check.CanvasUI = canvas.GetComponent<GraphicRaycaster>();
		check.enabled = false;
		var ui = managers.GetComponent<UIController>();

		var goods = UI("GoodsFrame", canvas);
		var scroll = UI("ThirScroll", goods.transform, typeof(ScrollRect), typeof(UIScroll));
		var content = UI("Content", UI("Viewport", scroll.transform).transform, typeof(ToggleGroup), typeof(ThirMenu), typeof(GridLayoutGroup));
		var uiScroll = scroll.GetComponent<UIScroll>();
		uiScroll.ScrollRect = scroll.GetComponent<ScrollRect>();
		uiScroll.ScrollRect.content = uiScroll.Content = (RectTransform)content.transform;
		uiScroll.ThirContentDup = (RectTransform)UI("ThirContentDup", scroll.transform).transform;
		uiScroll.Grid = content.GetComponent<GridLayoutGroup>();
		// This listener is what "scroll Canvas/GoodsFrame/ThirScroll DY" reaches, since
		// Host.Scroll moves the content and invokes onValueChanged.
		uiScroll.ScrollRect.onValueChanged.AddListener(uiScroll.OnScrollThirContent);
		var thirMenu = content.GetComponent<ThirMenu>();
		thirMenu.ToggleList = new System.Collections.Generic.List<Toggle>();
		thirMenu.BackgroundTran = background.transform;

		var menus = UI("MenuFrame", canvas);
		var firMenu = UI("FirMenu", menus.transform, typeof(ToggleGroup), typeof(FirMenu)).GetComponent<FirMenu>();
		var secMenu = UI("SecMenu", menus.transform, typeof(ToggleGroup), typeof(SecMenu)).GetComponent<SecMenu>();
		firMenu.ChildMenu = secMenu.transform;
		// The five first-level toggles name the groups Body builds, plus Decorations; each of the
		// five second-level toggles carries a Background and a Checkmark.
		firMenu.Toggles = new[] { "Faces", "Hair", "Clothes", "Ornaments", "Decorations" }
			.Select(n => UI(n, firMenu.transform, typeof(Image), typeof(Toggle)).GetComponent<Toggle>()).ToArray();
		secMenu.Toggles = Enumerable.Range(0, 5).Select(i =>
		{
			var toggle = UI("Sec" + i, secMenu.transform, typeof(Toggle));
			UI("Checkmark", UI("Background", toggle.transform, typeof(Image)).transform, typeof(Image));
			return toggle.GetComponent<Toggle>();
		}).ToArray();
		// Groups are set only after the toggles exist and are active, since the Toggle group
		// setter joins the group's list only while the toggle is active and enabled.
		foreach (var t in firMenu.Toggles) t.group = firMenu.GetComponent<ToggleGroup>();
		foreach (var t in secMenu.Toggles) t.group = secMenu.GetComponent<ToggleGroup>();
		// SecMenu is handed the goods grid's content and both kinds of third-level item.
		secMenu.ChildMenu = content.transform;
		secMenu.ThirItemToggle = toggleItem;
		secMenu.ThirItemBtn = buttonItem;

		var downBtns = UI("DownBtns", canvas);
		var arrow = Btn("ArrowBtn", downBtns.transform, ui.OnArrowBtnClick).gameObject.AddComponent<UIArrow>();
		arrow.ArrowUp = arrow.GetComponent<Image>().sprite = Art("arrow_up");
		arrow.ArrowUpPressed = Art("arrow_up_pressed");
		arrow.ArrowDown = Art("arrow_down");
		arrow.ArrowDownPressed = Art("arrow_down_pressed");
		Btn("AddBtn", downBtns.transform, ui.OnAddBtnClick);
		Btn("ScreenshotBtn", downBtns.transform, ui.OnScreenshotBtnClick);
		Btn("EditBtn", downBtns.transform, ui.OnEditBtnClick);
		Btn("CollectBtn", downBtns.transform, ui.OnCollectBtnClick);
		Btn("UpBtn", downBtns.transform, () => bodies.MoveBody(1));
		Btn("DownBtn", downBtns.transform, () => bodies.MoveBody(-1));
		var clear = Btn("ClearBtn", canvas, ui.OnClearBodyBtnClick);
		var help = Btn("HelpBtn", canvas, ui.OnHelpBtnClick);
		var comment = Btn("CommentBtn", canvas, ui.OnCommentBtnClick);

		var eyeBox = UI("EyeColorBox", canvas, typeof(ColorboxTrigger));
		Box("LeftColorBox", eyeBox.transform, lumpItem, "LeftEye");
		Box("RightColorBox", eyeBox.transform, lumpItem, "RightEye");
		// The third entry is the EyeColorBox holder, not a ColorBox, with the left and right boxes
		// inside it; all three start hidden.
		thirMenu.ColorBoxes = new[]
		{
			Box("ColorBox", canvas, lumpItem, null, typeof(ColorboxTrigger)).gameObject,
			Box("HairColorBox", canvas, lumpItem, null, typeof(ColorboxTrigger)).gameObject,
			eyeBox,
		};
		foreach (var box in thirMenu.ColorBoxes) box.SetActive(false);

		var trash = UI("DeleteTrigger", canvas, typeof(Image), typeof(DeleteTrigger));
		UI("TrashImage", trash.transform, typeof(Image));
		trash.GetComponent<DeleteTrigger>().CanvasUI = check.CanvasUI;

		// SharePanel is stretched and has an Image, so while it is shown Host.Touch sends it taps
		// on every earlier object under Canvas; it starts hidden.
		var share = Cover(UI("SharePanel", canvas, typeof(Image)));
		UI("AvatarImage", UI("ShareFrame", share.transform).transform, typeof(Image));
		ui.ShareBtnObj = Btn("ShareBtn", share.transform, ui.OnShareBtnClick).gameObject;
		ui.CancelBtnObj = Btn("CancelBtn", share.transform, ui.OnCancelBtnClick).gameObject;
		share.SetActive(false);

		var commentPanel = Cover(UI("CommentPanel", canvas, typeof(Image), typeof(UIStarBox)));
		var starBox = commentPanel.GetComponent<UIStarBox>();
		var stars = UI("Stars", commentPanel.transform).transform;
		// Star1 to Star5 get no click listener here, only a UIStarBtn, and UIStarBox keeps their
		// Buttons.
		starBox.StarBtns = Enumerable.Range(1, 5).Select(i => Btn("Star" + i, stars).gameObject.AddComponent<UIStarBtn>().GetComponent<Button>()).ToArray();
		starBox.NormalSprite = Art("star_normal");
		starBox.HighlightSprite = Art("star_highlight");
		starBox.OKCommentBtn = Btn("OKBtn", commentPanel.transform, starBox.OnOKCommentBtnClick);
		Btn("LeaveCommentBtn", commentPanel.transform, starBox.OnLeaveCommentBtnClick);
		starBox.CommentPanel = commentPanel;
		commentPanel.SetActive(false);

		// GuidePanel comes last under Canvas and is not hidden here, so while it is shown
		// Host.Touch sends it taps on any object outside it under Canvas. Its left arrow passes 1
		// and its right arrow passes -1.
		var guide = Cover(UI("GuidePanel", canvas, typeof(Image)));
		var helpInfo = UI("Pages", guide.transform, typeof(HelpInfo)).GetComponent<HelpInfo>();
		helpInfo.GuidePanel = guide;
		helpInfo.Raycaster = raycaster;
		helpInfo.LeftArrowBtn = Btn("LeftArrowBtn", guide.transform, () => helpInfo.OnDirArrowBtnClick(1));
		helpInfo.RightArrowBtn = Btn("RightArrowBtn", guide.transform, () => helpInfo.OnDirArrowBtnClick(-1));
		helpInfo.EndGuideBtn = Btn("EndBtn", guide.transform, helpInfo.OnEndGuideBtnClick);
		// This second listener on HelpBtn shows the guide after UIController's handler has run.
		help.onClick.AddListener(() => guide.SetActive(true));

		ui.SharePanel = share;
		ui.CenterTran = character;
		ui.Raycaster = raycaster;
		// Six tweens go to UIController; nothing here keeps the trash's tween, so Host.Trash
		// reaches it through the trash object.
		ui.GoodsFrameTween = Tween(goods);
		ui.MenuFrameTween = Tween(menus);
		ui.DownBtnsTween = Tween(downBtns);
		ui.ClearBtnTween = Tween(clear.gameObject);
		ui.HelpBtnTween = Tween(help.gameObject);
		ui.CommentBtnTween = Tween(comment.gameObject);
		Tween(trash);
		ui.FirMenu = firMenu;
		ui.SecMenu = secMenu;
		ui.CommentPanel = commentPanel;
		ui.BodyPrefab = bodyPrefab;
		ui.Character = character;
	}
}
