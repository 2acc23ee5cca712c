/*
 * Each test drives the game through Host taps, drags and trash gestures, starting from the fresh
 * engine and persistent folder that the Game base sets up. It then checks the resulting objects,
 * sprites, colours, saved files and printed lines. The engine state is static and shared, so the
 * assembly turns off parallel test runs.
 */
using System.IO;
using System.Linq;
using DG.Tweening;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job, through the scenes as the player starts them.</summary>
public class JobTests : Game
{
	[Fact]
	public void StartButtonLoadsMain()
	{
		Tap("Canvas/StartBtn");
		Assert.NotNull(GameObject.Find("Character/Body"));
		// Called with a bare name, GameObject.Find searches every active root's subtree, so null
		// means no active start button is left after the scene load.
		Assert.Null(GameObject.Find("StartBtn"));
	}

	[Fact]
	public void FirstStartWritesUnlockListAndShowsGuideUntilEnd()
	{
		Tap("Canvas/StartBtn");
		// The unlock file must already exist after the first start, holding an empty list.
		Assert.Contains("\"UnlockedVideoItemList\": []", File.ReadAllText(Path.Combine(Folder, "Unlocked.json")));
		Assert.True(Shown("Canvas/GuidePanel"));
		// While the guide is open, the host rejects a tap on the body with an ArgumentException.
		Assert.Throws<System.ArgumentException>(() => Host.Tap("Character/Body"));
		Tap("Canvas/GuidePanel/EndBtn");
		Assert.False(Shown("Canvas/GuidePanel"));
		Tap("Character/Body");

		// This is a second start in the same persistent folder: what the first run saved must keep
		// the guide closed, while HelpBtn can still open it.
		Host.Start();
		Tap("Canvas/StartBtn");
		Assert.False(Shown("Canvas/GuidePanel"));
		Tap("Canvas/HelpBtn");
		Assert.True(Shown("Canvas/GuidePanel"));
	}

	[Fact]
	public void MenusFillFromTheCategoryAndReselectTheRecordedItem()
	{
		Play();
		Tap("Canvas/MenuFrame/FirMenu/Hair");
		Assert.True(Find("Canvas/MenuFrame/SecMenu/Sec0").GetComponent<Toggle>().isOn);
		Assert.Equal("hair_other", Find("Canvas/MenuFrame/SecMenu/Sec1/Background").GetComponent<Image>().sprite.name);
		Assert.False(Shown("Canvas/MenuFrame/SecMenu/Sec2"));
		Assert.Equal(2, Find("Canvas/GoodsFrame/ThirScroll/Viewport/Content").transform.childCount);
		Assert.True(Find(Item(0)).GetComponent<Toggle>().isOn);
		Assert.Equal("-", Sprite("Character/Body/Hair/Bangs/Base"));
		// With atEnd true the menu frame's tween rests at its end. ArrowBtn then reverses it,
		// changes the arrow sprite and switches the first-level toggle off.
		Assert.True(Find("Canvas/MenuFrame").GetComponent<DOTweenAnimation>().atEnd);

		Tap("Canvas/DownBtns/ArrowBtn");
		Assert.False(Find("Canvas/MenuFrame").GetComponent<DOTweenAnimation>().atEnd);
		Assert.Equal("arrow_up", Find("Canvas/DownBtns/ArrowBtn").GetComponent<Image>().sprite.name);
		Assert.False(Find("Canvas/MenuFrame/FirMenu/Hair").GetComponent<Toggle>().isOn);
	}

	[Fact]
	public void AnItemDressesItsSlotAndSwitchingItOffResetsIt()
	{
		Play();
		Choose("Clothes", 3, 0);
		Assert.Equal("dress_a", Sprite("Character/Body/Clothes/Dress"));
		Assert.Equal(0, Body.GetComponent<Recorder>().SelectedProps["23"]);

		// Tapping the selected item again switches it off. The Sprite helper reports "blank" for a
		// sprite with no name, and the upper returns to its initial sprite.
		Tap(Item(0));
		Assert.Equal("blank", Sprite("Character/Body/Clothes/Dress"));
		Assert.Equal("upper_initial", Sprite("Character/Body/Clothes/Upper"));
		Assert.False(Body.GetComponent<Recorder>().SelectedProps.ContainsKey("23"));
	}

	[Fact]
	public void ALumpRecoloursThePartAndATapOutsideClosesTheBox()
	{
		Play();
		Choose("Clothes", 3, 0);
		Assert.True(Shown("Canvas/ColorBox"));
		Tap(Lump(0));
		Assert.Equal("#D8363AFF", Color("Character/Body/Clothes/Dress/Base"));
		Tap("Canvas/DownBtns/EditBtn");
		Assert.False(Shown("Canvas/ColorBox"));
	}

	[Fact]
	public void AStickerButtonAddsAStickerAndTheTrashDeletesIt()
	{
		Play();
		Tap("Canvas/MenuFrame/FirMenu/Decorations", "Canvas/GoodsFrame/ThirScroll/Viewport/Content/#0/Button");
		Assert.Equal("sticker_star", Sprite("Decorations/Layer0/#0"));
		// Dropping a sticker on the trash must remove it from its layer.
		Host.Trash("Decorations/Layer0/#0");
		Assert.Equal(0, Find("Decorations/Layer0").transform.childCount);
	}

	[Fact]
	public void BodiesAreAddedSelectedDraggedAndDeleted()
	{
		Play();
		Tap("Canvas/DownBtns/AddBtn");
		Assert.Equal(2, Bodies);
		Tap("Character/#0");
		Assert.Same(Find("Character/#0").transform, Body);
		Assert.Equal(1, Body.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder);
		// With ScreenToWorldPoint and an orthographicSize of 5, one pixel is 2*5/1280 = 0.0078125
		// units, so a drag of 128 pixels moves the body by 1 unit.
		Host.Drag("Character/#0", 128, 0);
		Assert.Equal(1, Body.localPosition.x, 3);
		Host.Trash("Character/#0");
		Assert.Equal(1, Bodies);
	}

	[Fact]
	public void EditShowsAndHidesItsButtons()
	{
		Play();
		var tweens = new[] { "ClearBtn", "HelpBtn", "CommentBtn" }.Select(n => Find("Canvas/" + n).GetComponent<DOTweenAnimation>());
		Tap("Canvas/DownBtns/EditBtn");
		Assert.All(tweens, t => Assert.True(t.atEnd));
		Tap("Canvas/DownBtns/EditBtn");
		Assert.All(tweens, t => Assert.False(t.atEnd));
	}

	[Fact]
	public void AScreenshotIsSavedShownAndShared()
	{
		Play();
		Tap("Canvas/DownBtns/ScreenshotBtn");
		var file = Directory.GetFiles(Folder, "*.png").Single();
		// The first four bytes are the PNG signature that the stub's EncodeToPNG writes.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4));
		Assert.Contains($"copyToPhotoAlbum({file}, {Path.GetFileName(file)})", Output);
		// The shared image is expected to be as wide as the stub's 720-pixel Screen.width.
		Assert.Equal(720, Find("Canvas/SharePanel/ShareFrame/AvatarImage").GetComponent<Image>().sprite.texture.width);
		Tap("Canvas/SharePanel/ShareBtn");
		Assert.Contains($"shareImage({file})", Output);
	}

	[Fact]
	public void FourStarsOpenTheStoreAndStopThePopups()
	{
		Play();
		Tap("Canvas/DownBtns/ScreenshotBtn", "Canvas/SharePanel/CancelBtn", "Canvas/CommentPanel/Stars/Star4");
		Assert.Equal("star_highlight", Find("Canvas/CommentPanel/Stars/Star4").GetComponent<Image>().sprite.name);
		Assert.Equal("star_normal", Find("Canvas/CommentPanel/Stars/Star5").GetComponent<Image>().sprite.name);
		Tap("Canvas/CommentPanel/OKBtn");
		Assert.Contains("openGooglePlay()", Output);
		// After a four-star rating, none of six more screenshot rounds may bring the comment panel
		// back.
		for (int i = 0; i < 6; i++)
		{
			Tap("Canvas/DownBtns/ScreenshotBtn", "Canvas/SharePanel/CancelBtn");
			Assert.False(Shown("Canvas/CommentPanel"));
		}
	}

	[Fact]
	public void ARewardedVideoUnlocksTheItem()
	{
		// This is set before Play so that the rewarded-video stub has an ad to serve when the
		// locked item is tapped.
		RewardBasedVideoAd.ServeAds = true;
		Play();
		Tap("Canvas/MenuFrame/FirMenu/Clothes");
		Assert.True(Shown("Canvas/GoodsFrame/ThirScroll/Viewport/Content/#1/LockedMask"));
		Tap(Item(1));
		Assert.Contains("upper_tee", File.ReadAllText(Path.Combine(Folder, "Unlocked.json")));
		Assert.False(Shown("Canvas/GoodsFrame/ThirScroll/Viewport/Content/#1/LockedMask"));
		Tap(Item(1));
		Assert.Equal("upper_tee", Sprite("Character/Body/Clothes/Upper"));
	}

	[Fact]
	public void WithoutAnAdTheItemStaysLocked()
	{
		Play();
		Tap("Canvas/MenuFrame/FirMenu/Clothes", Item(1));
		Assert.Contains("Click to request ad.", Output);
		Assert.True(Shown("Canvas/GoodsFrame/ThirScroll/Viewport/Content/#1/LockedMask"));
		Assert.DoesNotContain("upper_tee", File.ReadAllText(Path.Combine(Folder, "Unlocked.json")));
	}

	[Fact]
	public void AnActionPlaysItsSound()
	{
		Play();
		Tap("Canvas/DownBtns/AddBtn");
		// EndsWith requires the add sound to be the last line printed, and the stub's
		// AudioSource.Play prints "sound: " followed by the clip name.
		Assert.EndsWith("sound: effect_add", Output.Trim());
	}

	[Fact]
	public void ATemplateDressesABody()
	{
		Play();
		var template = new Template
		{
			Eye = new EyeModel { Category = "Faces/Eye", ResType = "Composition", LeftEyePath = "Compositions/eye_b", RightEyePath = "Compositions/eye_c", LeftColor = "ColorLumps/Eye/green", RightColor = "ColorLumps/Eye/blue" },
		};
		template.UnitList.Add(new UnitModel { Category = "Clothes/Dress", ResType = "Sprite", ResPath = "Sprites/Clothes/dress_b", ColorType = "ColorLump", Color = "ColorLumps/Hair&Clothes/blue" });
		new Decorator(Body).LoadTemplate(template);
		Assert.Equal("dress_b", Sprite("Character/Body/Clothes/Dress"));
		Assert.Equal("#3A6FD8FF", Color("Character/Body/Clothes/Dress/Base"));
		Assert.Equal("eye_b", Sprite("Character/Body/Faces/Eye/LeftEye/Base1"));
		Assert.Equal("eye_c", Sprite("Character/Body/Faces/Eye/RightEye/Base1"));
		Assert.Equal("#3AA65AFF", Color("Character/Body/Faces/Eye/LeftEye/Base1"));
	}

	[Fact]
	public void ColorPathToJsonWritesItsList()
	{
		Play();
		var cwd = Directory.GetCurrentDirectory();
		var dir = Directory.CreateDirectory(Path.Combine(Folder, "cwd")).FullName;
		// The test expects the single output file in the current directory, so it points that
		// directory at an empty folder under Folder and restores it even if the call throws.
		Directory.SetCurrentDirectory(dir);
		try
		{
			Data.Instance.ColorPathToJson();
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
		}
		var list = LitJson.JsonMapper.ToObject<ColorRes[]>(File.ReadAllText(Directory.GetFiles(dir).Single()));
		Assert.Equal(new[] { "ColorLumps/Hair&Clothes/RGB/h", "ColorLumps/Hair&Clothes/RGB/i" }, list.Select(r => r.Path));
	}
}
