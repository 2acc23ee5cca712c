/*
 * Drives the running game the way a player would, through taps, menu choices, gestures and
 * single-finger pointer events, then checks the resulting sprites, colours, sorting layers,
 * transforms, saved files and log output. Most tests start with Play(); the guide and ad tests
 * instead begin from the start screen or by letting frames pass. The tests read shared state from
 * the base class (Body, Bodies, Output, Folder), and several read singletons such as UIController,
 * BodyController and AdManager. Send gives every pointer event a frame of its own, so one test can
 * interleave two fingers in a set order.
 */
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Game
{
	[Fact]
	public void ADressAndSeparatesExcludeEachOther()
	{
		Play();
		Choose("Clothes", 0, 0);
		Tap("Canvas/MenuFrame/SecMenu/Sec3", Item(0));
		// records is read once here and read again after later taps, so the test relies on
		// SelectedProps being the recorder's live dictionary and not a copy.
		var records = Body.GetComponent<Recorder>().SelectedProps;
		Assert.Equal("blank", Sprite("Character/Body/Clothes/Upper"));
		Assert.False(records.ContainsKey("20"));

		Tap("Canvas/MenuFrame/SecMenu/Sec1", Item(0));
		Assert.Equal("blank", Sprite("Character/Body/Clothes/Dress"));
		Assert.Equal("lower_skirt", Sprite("Character/Body/Clothes/Lower"));
		Assert.False(records.ContainsKey("23"));

		// After pants are chosen, Lower is expected to be "-", the same value the clear test
		// expects for an emptied Dress slot.
		Tap("Canvas/MenuFrame/SecMenu/Sec2", Item(0));
		Assert.Equal("-", Sprite("Character/Body/Clothes/Lower"));
		Assert.Equal("pants_jeans", Sprite("Character/Body/Clothes/Pants"));
	}

	[Fact]
	public void AnOuterCoatChangesThePoseUntilSwitchedOff()
	{
		Play();
		Choose("Clothes", 4, 0);
		Assert.Equal("outer_base", Sprite("Character/Body/Clothes/Outer/Pose/Base"));
		Assert.Equal("Arm", Find("Character/Body/Clothes/Outer/Pose/Base").GetComponent<SpriteRenderer>().sortingLayerName);
		// Tapping the already chosen coat item again switches it off, which restores the plain
		// pose sprite and moves it back from the Arm layer to the Skin layer.
		Tap(Item(0));
		Assert.Equal("normal_base", Sprite("Character/Body/Clothes/Outer/Pose/Base"));
		Assert.Equal("Skin", Find("Character/Body/Clothes/Outer/Pose/Base").GetComponent<SpriteRenderer>().sortingLayerName);
	}

	[Fact]
	public void SkinDyesTheBodyAndPoseAndHairTakesItsCompositionAndFirstLump()
	{
		Play();
		Choose("Faces", 0, 1);
		Assert.Equal("#C68C6AFF", Color("Character/Body/Faces/Skin/Base"));
		// One skin choice tints both the face skin and the outer pose base, and it also sets the
		// recorder's CurrentLump id.
		Assert.Equal("#C68C6AFF", Color("Character/Body/Clothes/Outer/Pose/Base"));
		Assert.Equal("b", Body.GetComponent<Recorder>().CurrentLump.Id);

		Choose("Hair", 0, 1);
		Assert.Equal("bangs_b_base", Sprite("Character/Body/Hair/Bangs/Base"));
		Assert.Equal("#222222FF", Color("Character/Body/Hair/Bangs/Base"));
		// Choosing a hair item makes the hair colour box visible.
		Assert.True(Shown("Canvas/HairColorBox"));
	}

	[Fact]
	public void EyesBelowTwelveChangeBothEyesAndTwelveIsTheEyelash()
	{
		Play();
		Choose("Faces", 2, 1);
		Assert.Equal("eye_b", Sprite("Character/Body/Faces/Eye/LeftEye/Base1"));
		Assert.Equal("eye_b", Sprite("Character/Body/Faces/Eye/RightEye/Base1"));
		Assert.Equal("#3A6FD8FF", Color("Character/Body/Faces/Eye/RightEye/Base1"));

		// The eye colour boxes work per side, so lump 1 of the right box recolours only the right
		// eye and the left eye keeps its earlier colour.
		Tap(Lump(1, "EyeColorBox/RightColorBox"));
		Assert.Equal("#3AA65AFF", Color("Character/Body/Faces/Eye/RightEye/Base1"));
		Assert.Equal("#3A6FD8FF", Color("Character/Body/Faces/Eye/LeftEye/Base1"));

		// Item 12 puts eyelash sprites on the LeftEye and RightEye objects themselves, not on
		// their Base1 children as the lower items do.
		Tap(Item(12));
		Assert.Equal("eyelash_a_left", Sprite("Character/Body/Faces/Eye/LeftEye"));
		Assert.Equal("eyelash_a_right", Sprite("Character/Body/Faces/Eye/RightEye"));
	}

	[Fact]
	public void LumpsFromColorPathComeBeforeThoseFromColorLump()
	{
		Play();
		Choose("Clothes", 0, 0);
		// The colour box holds four lumps here. Lump 1 swaps the sprite for a coloured variant,
		// and lump 3 only tints Base, so the sprite-path lumps come before the tint lumps.
		Assert.Equal(4, Find("Canvas/ColorBox/Scroll View/Viewport/Content").transform.childCount);
		Tap(Lump(1));
		Assert.Equal("upper_shirt_yellow", Sprite("Character/Body/Clothes/Upper"));
		Tap(Lump(3));
		Assert.Equal("#3A6FD8FF", Color("Character/Body/Clothes/Upper/Base"));
	}

	[Fact]
	public void BackgroundsChangeTheSceneAndStayWhenSwitchedOff()
	{
		Play();
		Choose("Decorations", 1, 1);
		Assert.Equal("background_beach", Sprite("Background"));
		// Tapping the chosen background again switches the item off, but the scene sprite is
		// expected to stay as it was.
		Tap(Item(1));
		Assert.Equal("background_beach", Sprite("Background"));
	}

	[Fact]
	public void AChoiceAfterSwitchingMenusReplacesTheReselectedItem()
	{
		Play();
		Choose("Faces", 2, 3);
		// The item tapped after moving to the Hair menu lands in the hair slot and not in the face
		// category chosen just before, and record key 10 then holds index 1.
		Tap("Canvas/MenuFrame/FirMenu/Hair", Item(1));
		Assert.Equal("bangs_b_base", Sprite("Character/Body/Hair/Bangs/Base"));
		Assert.Equal(1, Body.GetComponent<Recorder>().SelectedProps["10"]);
	}

	[Fact]
	public void ALockedLumpUnlocksWithARewardedVideo()
	{
		// Rewarded ads are switched on before Play, so tapping a locked lump leads to a reward.
		RewardBasedVideoAd.ServeAds = true;
		Play();
		Choose("Hair", 0, 1);
		Tap(Lump(1, "HairColorBox"));
		// The first tap only unlocks the lump and saves its name to Unlocked.json in Folder; the
		// second tap applies the colour.
		Assert.Contains("hair_pink", File.ReadAllText(Path.Combine(Folder, "Unlocked.json")));
		Tap(Lump(1, "HairColorBox"));
		Assert.Equal("#F4A6C6FF", Color("Character/Body/Hair/Bangs/Base"));
	}

	[Fact]
	public void PinchStaysBetweenPointThreeAndOneAndTwistTurns()
	{
		Play();
		// A large outward pinch stops at a scale of 1. A large inward pinch is expected to land
		// between 0.31 and 0.5, above the 0.3 floor.
		Host.Gesture("Character/Body", EasyTouch.RaisePinch, 3000);
		Assert.Equal(1, Body.localScale.x);
		Host.Gesture("Character/Body", EasyTouch.RaisePinch, -3000);
		Assert.InRange(Body.localScale.x, 0.31f, 0.5f);
		Host.Gesture("Character/Body", EasyTouch.RaiseTwist, 30);
		Assert.Equal(30, Body.localEulerAngles.z, 3);
	}

	[Fact]
	public void ASixthBodyIsRefusedAndTheLastBodyStays()
	{
		Play();
		// Play leaves one body, so five adds are six requests, and only five bodies remain.
		Tap(Enumerable.Repeat("Canvas/DownBtns/AddBtn", 5).ToArray());
		Assert.Equal(5, Bodies);
		Tap("Canvas/DownBtns/DownBtn");
		// DownBtn moves every body in BodyList to a y of -1.3, checked to three decimals.
		Assert.All(UIController.Instance.BodyList, b => Assert.Equal(-1.3f, b.localPosition.y, 3));
		for (int i = 0; i < 4; i++)
		{
			Host.Trash("Character/#0");
		}
		Assert.Equal(1, Bodies);
		// After trashing four bodies, RemoveBody followed by one frame still leaves the last body
		// in place.
		BodyController.Instance.RemoveBody();
		Host.Frames(1);
		Assert.Equal(1, Bodies);
	}

	[Fact]
	public void ClearPutsAFreshBodyInPlaceAndRemovesStickers()
	{
		Play();
		Choose("Clothes", 3, 0);
		Tap("Canvas/MenuFrame/FirMenu/Decorations", "Canvas/GoodsFrame/ThirScroll/Viewport/Content/#0/Button");
		// The body is dragged away first, so the x of 1 asserted below shows that the new body is
		// put back at its start position.
		Host.Drag("Character/Body", 128, 0);
		Tap("Canvas/DownBtns/EditBtn", "Canvas/ClearBtn");
		Assert.Equal(1, Bodies);
		Assert.Equal("Body(Clone)", Body.name);
		Assert.Equal(1, Body.localPosition.x, 3);
		Assert.Equal("-", Sprite("Character/Body(Clone)/Clothes/Dress"));
		Assert.Equal(0, Find("Decorations/Layer0").transform.childCount);
	}

	[Fact]
	public void TheReviewPanelShowsOnTheFirstCancelThenEverySixth()
	{
		Play();
		for (int i = 1; i <= 6; i++)
		{
			Tap("Canvas/DownBtns/ScreenshotBtn", "Canvas/SharePanel/CancelBtn");
			// Starting from 1, the panel shows on the first cancel and again on the sixth.
			Assert.Equal(i == 1 || i == 6, Shown("Canvas/CommentPanel"));
			if (i == 1)
			{
				Tap("Canvas/CommentPanel/Stars/Star3", "Canvas/CommentPanel/OKBtn");
			}
		}
		// A three-star rating is not expected to log openGooglePlay.
		Assert.DoesNotContain("openGooglePlay", Output);
	}

	[Fact]
	public void TheGuidePagesWithinFivePages()
	{
		Tap("Canvas/StartBtn", "Canvas/GuidePanel/LeftArrowBtn");
		Assert.Equal(0, Find("Canvas/GuidePanel/Pages").transform.position.x);
		Tap(Enumerable.Repeat("Canvas/GuidePanel/RightArrowBtn", 5).ToArray());
		// Five right taps stop at the fifth page. Pages are 720 units apart, so the last page sits
		// at -2880.
		Assert.Equal(-4 * 720, Find("Canvas/GuidePanel/Pages").transform.position.x);
		Tap("Canvas/GuidePanel/EndBtn");
		Assert.Equal(0, Find("Canvas/GuidePanel/Pages").transform.position.x);
	}

	[Fact]
	public void AdRequestsStopAfterFiveFailedLoads()
	{
		Host.Frames(20);
		// With no ads served, six FailedToLoad lines are expected before IsRequesting turns false,
		// and the test button then starts a load again.
		Assert.Equal(6, Output.Split('\n').Count(l => l.Contains("FailedToLoad")));
		Assert.False(AdManager.Instance.IsRequesting);
		Tap("Canvas/TestAdBtn");
		Assert.Contains("Rewarded ad is loading", Output);
	}

	[Fact]
	public void TheTrashIgnoresAnotherFingerAndABodyStillHeld()
	{
		Play();
		Tap("Canvas/DownBtns/AddBtn");
		var body = Find("Character/#1");
		var trash = Find("Canvas/DeleteTrigger");

		Send<IPointerDownHandler>(body, 0, (h, d) => h.OnPointerDown(d));
		Send<IPointerEnterHandler>(trash, 1, (h, d) => h.OnPointerEnter(d));
		// A second finger entering the trash while finger 0 holds a body leaves the trash image at
		// scale 1.
		Assert.Equal(1, trash.transform.Find("TrashImage").localScale.x);
		Send<IPointerExitHandler>(trash, 1, (h, d) => h.OnPointerExit(d));
		Send<IPointerExitHandler>(trash, 0, (h, d) => h.OnPointerExit(d));
		Assert.Equal(2, Bodies);

		Send<IPointerUpHandler>(body, 0, (h, d) => h.OnPointerUp(d));
		// The body is deleted only when finger 0 leaves the trash after it has let go of the body.
		Send<IPointerExitHandler>(trash, 0, (h, d) => h.OnPointerExit(d));
		Assert.Equal(1, Bodies);
	}

	[Fact]
	public void TheTrashDeletesOnlyWhatIsLiftedOverIt()
	{
		Play();
		Tap("Canvas/MenuFrame/FirMenu/Decorations", "Canvas/GoodsFrame/ThirScroll/Viewport/Content/#0/Button");
		var sticker = Find("Decorations/Layer0/#0");
		var trash = Find("Canvas/DeleteTrigger");
		void Cross()
		{
			Send<IPointerEnterHandler>(trash, 0, (h, d) => h.OnPointerEnter(d));
			Send<IPointerExitHandler>(trash, 0, (h, d) => h.OnPointerExit(d));
		}

		Send<IPointerDownHandler>(sticker, 0, (h, d) => h.OnPointerDown(d));
		Cross();
		// The GameObject's implicit bool conversion is false once the object is destroyed.
		Assert.True(sticker);
		Send<IPointerUpHandler>(sticker, 0, (h, d) => h.OnPointerUp(d));
		Cross();
		Assert.True(sticker);

		Tap("Canvas/DownBtns/AddBtn", "Canvas/DownBtns/AddBtn");
		Host.Trash("Character/#2");
		Cross();
		// Play leaves one body, two adds make three, and Host.Trash removes one. A later crossing
		// of the trash deletes nothing more.
		Assert.Equal(2, Bodies);
	}

	/// <summary>One finger's event on the object, in a frame of its own.</summary>
	static void Send<T>(GameObject to, int finger, System.Action<T, PointerEventData> call) =>
		Engine.Frame(() => Host.Send(to, new PointerEventData(null) { pointerId = finger }, call));
}
