using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the player does: a fresh engine in a fresh persistent folder, its printed lines kept.</summary>
public abstract class Game : IDisposable
{
	protected readonly string Folder = Directory.CreateTempSubdirectory("dressup").FullName;
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected Game()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Folder);
		Console.SetOut(output);
		Host.Start();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Directory.Delete(Folder, true);
	}

	protected string Output => output.ToString();

	protected static void Tap(params string[] paths) => Array.ForEach(paths, Host.Tap);

	/// <summary>Loads Main and closes the guide.</summary>
	protected static void Play() => Tap("Canvas/StartBtn", "Canvas/GuidePanel/EndBtn");

	protected static GameObject Find(string path) => Host.Find(path);

	protected static bool Shown(string path) => Find(path).activeInHierarchy;

	protected static string Sprite(string path)
	{
		var sprite = Find(path).GetComponent<SpriteRenderer>().sprite;
		return sprite == null ? "-" : sprite.name ?? "blank";
	}

	protected static string Color(string path) => ((Color32)Find(path).GetComponent<SpriteRenderer>().color).ToString();

	protected static string Item(int i) => $"Canvas/GoodsFrame/ThirScroll/Viewport/Content/#{i}/Toggle";

	protected static string Lump(int i, string box = "ColorBox") => $"Canvas/{box}/Scroll View/Viewport/Content/#{i}/Toggle";

	/// <summary>A top category, a second-level entry and an item, as a player taps them.</summary>
	protected static void Choose(string fir, int sec, int item)
	{
		Tap("Canvas/MenuFrame/FirMenu/" + fir, "Canvas/MenuFrame/SecMenu/Sec" + sec, Item(item));
	}

	protected static Transform Body => BodyController.Instance.Body;

	protected static int Bodies => Find("Character").transform.childCount;
}
