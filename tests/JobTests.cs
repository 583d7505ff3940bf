using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts share static state (Global, the stand-in's scene): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, through the scene the start builds.
public class JobTests
{
	/// <summary>
	/// This must come before the constructor, whose first frame runs the setup.
	/// </summary>
	internal static GameScene NewGame(bool test = false, int easier = 0)
	{
		Global.GameEasier = easier;
		return new GameScene(test);
	}

	/// <summary>
	/// Seconds are truncated to frames: Run(1) is 50 frames and Run(2) is 100.
	/// </summary>
	internal static void Run(float seconds) => StandIn.RunFrames((int)(seconds / StandIn.FrameTime));
	internal static void Click(float x, float y) => StandIn.Click(0, new Vector3(x, y));
	internal static void RightClick(GameObject go) => StandIn.Click(1, go.transform.position);
	internal static float X(GameObject go) => go.transform.position.x;
	/// <summary>
	/// For example, Tile(488.75) is 0 and Tile(3 × 4096 + 100) is 3.
	/// </summary>
	internal static int Tile(float x) => (int)(x / GameScene.TileWidth);
	/// <summary>
	/// This reads without clearing, so it lists every one-shot since the scene was built, source by
	/// source.
	/// </summary>
	internal static List<string> Sounds(GameScene scene) => scene.SoundSources.SelectMany(s => s.oneShots).Select(c => c.name).ToList();

	[Fact]
	public void NewGame_SetsLocosCutsAndTrain()
	{
		GameScene scene = NewGame();
		Assert.InRange(Global.nLocos, 3, 5);
		Assert.Equal(Global.nLocos, Global.Locos.Count(L => L.GO.activeSelf));
		// As many cuts start in tile 0 as there are active locos.
		Assert.Equal(Global.nLocos, Global.Cuts.Count(C => Tile(X(C.ES.NorthEnd)) == 0));
		Assert.Equal(Global.StartCuts, Global.Cuts.Count);

		Global.classCut player = Global.Cuts[0];
		// Cut 0 is the player's; its north car sits at StartLocation, 477.5.
		Assert.Equal(477.5f, X(player.CS.NorthCar));
		Assert.Same(Global.Locos[0].LS.RB2, player.CS.DJ2.connectedBody);
		Assert.Same(Global.Locos[0].ES.NorthEnd, scene.RMS.TrainNorthEnd);
		Assert.Same(player.ES.SouthEnd, scene.RMS.TrainSouthEnd);

		foreach (Global.classCut C in Global.Cuts)
		{
			// Every cut starts in a tile south of its destination terminal's tile.
			Assert.True(Tile(X(C.ES.NorthEnd)) < Global.TerminalSprites[(int)C.Destination]);
			Assert.Equal(Global.TerminalColors[(int)C.Destination], C.CS.Cars.Last().GetComponent<SpriteRenderer>().color);
			if (C != player)
				Assert.Contains(C.CS.NorthCar.transform.position, scene.Tiles[Tile(X(C.CS.NorthCar))].CutLocations);
		}
	}

	[Fact]
	public void EasyGame_HasOneOrTwoLocos()
	{
		NewGame(easier: 1);
		Assert.InRange(Global.nLocos, 1, 2);
		Assert.Equal(Global.nLocos, Global.Locos.Count(L => L.GO.activeSelf));
		Assert.Equal(Global.nLocos, Global.Cuts.Count(C => Tile(X(C.ES.NorthEnd)) == 0));
	}

	[Fact]
	public void TestLayout_PlacesLocosAndDeliveredCuts()
	{
		NewGame(test: true);
		TestMasterScript TMS = Object.FindObjectOfType<TestMasterScript>();
		for (int i = 0; i < 5; i++)
		{
			Assert.Equal(TMS.Loco_Locations[i], Global.Locos[i].GO.transform.position);
			Assert.Equal(i == 0 ? Global.enumLocoState.PLAYER : Global.enumLocoState.IDLE, Global.Locos[i].LS.LocoState);
		}
		Assert.Equal(0, Global.iPlayer);
		Assert.Equal(TMS.Cut_Locations, Global.Cuts.Select(C => C.CS.NorthCar.transform.position));
		Assert.All(Global.Cuts, C => Assert.True(C.Delivered));
	}

	[Fact]
	public void Driving_ThrottleReverseAndBrake()
	{
		GameScene scene = NewGame();
		Rigidbody2D RB2 = Global.Locos[0].LS.RB2;
		scene.Throttle.value = 10;
		Run(2);
		float forward = RB2.velocity.x;
		Assert.True(forward > 10);
		Assert.True(int.Parse(scene.SpeedText.text) > 0);
		Assert.Equal(new Color(0, 0.75f, 0, 1), scene.BrakeImage.color);

		scene.Reverse.isOn = true;
		Run(1);
		Assert.True(RB2.velocity.x < forward - 5);

		scene.Reverse.isOn = false;
		scene.Throttle.value = 20;
		Run(20);
		Assert.InRange(RB2.velocity.x, 71.5f, 72.5f);
		Assert.InRange(int.Parse(scene.SpeedText.text), 80, 81);

		scene.Brake.value = 1;
		float before = RB2.velocity.x;
		Run(1);
		Assert.Equal(0, scene.Throttle.value);
		Assert.Equal(Color.red, scene.BrakeImage.color);
		Assert.InRange(RB2.velocity.x, 1, before - 1);

		scene.Brake.value = 0;
		Run(0.1f);
		Assert.Equal(new Color(0, 0.75f, 0, 1), scene.BrakeImage.color);
	}

	[Fact]
	public void Driving_IdleLocoRollsToAStop()
	{
		NewGame(test: true);
		Global.Locos[1].LS.RB2.velocity = new Vector2(20, 0);
		Run(20);
		Assert.InRange(Global.Locos[1].LS.RB2.velocity.x, 0.9f, 1);
	}

	[Fact]
	public void EngineSound_FollowsThrottle()
	{
		GameScene scene = NewGame(test: true);
		foreach (Global.classLoco L in Global.Locos)
		{
			Assert.True(L.LS.EngineAS.isPlaying && L.LS.EngineAS.loop);
			Assert.Same(L.LS.EngineClip, L.LS.EngineAS.clip);
			Assert.InRange(L.LS.EngineAS.playDelay, 0, 5);
		}
		scene.Throttle.value = 10;
		Run(0.1f);
		Assert.Equal(0.45f, Global.Locos[0].LS.EngineAS.volume, 3);
		Assert.Equal(0.85f, Global.Locos[0].LS.EngineAS.pitch, 3);
		Assert.Equal(0.2f, Global.Locos[1].LS.EngineAS.volume, 3);
	}

	[Fact]
	public void CoupleAndUncouple_RemakesTheTrain()
	{
		GameScene scene = NewGame();
		// 488.75 is where loco 0's south end (500 − 11.25) meets cut 0's north end (477.5 +
		// 11.25). The first click there uncouples, and the second couples again.
		Click(488.75f, 0);
		Assert.Null(Global.Cuts[0].CS.DJ2.connectedBody);
		Assert.Same(Global.Locos[0].ES.SouthEnd, scene.RMS.TrainSouthEnd);
		Click(488.75f, 0);
		Assert.Same(Global.Locos[0].LS.RB2, Global.Cuts[0].CS.DJ2.connectedBody);
		Assert.Same(Global.Cuts[0].ES.SouthEnd, scene.RMS.TrainSouthEnd);
		Assert.Equal(new[] { "uncouple", "couple" }, Sounds(scene));
	}

	[Fact]
	public void Turnout_ThrowsBetweenMainAndBranch()
	{
		GameScene scene = NewGame();
		// Tiles[2] is INLAND_EMPIRE's terminal tile; its control sits 40 above the turnout at 8192
		// + 2100 = 10292.
		TurnoutScript TS = scene.Tiles[2].Turnouts[0];
		Vector3 control = TS.turnoutControl.transform.position;
		Click(control.x, control.y);
		Assert.Equal(Color.red, TS.turnoutControl.GetComponent<SpriteRenderer>().color);
		Assert.True(TS.branchEdgeCollider.enabled && TS.mainBlockBoxCollider.enabled);
		Assert.False(TS.mainEdgeCollider.enabled || TS.branchBlockBoxCollider.enabled);
		Click(control.x, control.y);
		Assert.Equal(Color.green, TS.turnoutControl.GetComponent<SpriteRenderer>().color);
		Assert.True(TS.mainEdgeCollider.enabled && TS.branchBlockBoxCollider.enabled);
		Assert.False(TS.branchEdgeCollider.enabled || TS.mainBlockBoxCollider.enabled);
	}

	[Fact]
	public void Scenery_PlaysOnlyUnderThePlayer()
	{
		GameScene scene = NewGame();
		Assert.Equal(new[] { true }, scene.Tiles.Select(T => T.Play).Where(P => P));
		Assert.True(scene.Tiles[0].Play && scene.Tiles[0].AnimatedSprites[0].activeSelf);
		// This puts the player loco 100 into tile 3, at x 12388; a single frame is then run before
		// checking the scenery.
		Global.Locos[0].GO.transform.position = new Vector3(3 * GameScene.TileWidth + 100, 0);
		Run(0.02f);
		Assert.Equal(new[] { false, false, false, true }, scene.Tiles.Take(4).Select(T => T.Play));
		Assert.False(scene.Tiles[0].AnimatedSprites[0].activeSelf);
		Assert.Single(scene.Tiles, T => T.Play);
	}

	[Fact]
	public void Delivery_CountsOnceAndTakesTheOrderOff()
	{
		// A destination with two orders or more, so that a second removal would show.
		Global.classCut cut = null;
		// Up to 100 games are built until a cut other than the player's (Skip(1)) goes to a
		// terminal with two orders or more. If none does, cut stays null and the next line throws.
		for (int game = 0; game < 100 && cut == null; game++)
		{
			NewGame();
			cut = Global.Cuts.Skip(1).FirstOrDefault(C => Global.Orders[(int)C.Destination - 1].Count > 1);
		}
		List<bool> orders = Global.Orders[(int)cut.Destination - 1];
		int before = orders.Count;
		// Moving the cut's root carries its cars, since children follow their parent. It lands 100
		// past South_X, inside the delivery window: 10692 for INLAND_EMPIRE.
		cut.GO.transform.position = new Vector3(Global.BackgroundSprites[cut.iDestSprite].South_X + 100, 0);
		Run(1);
		Assert.True(cut.Delivered);
		Assert.Equal(before - 1, orders.Count);
	}

	[Fact]
	public void Clock_ShowsTimeSinceStart()
	{
		GameScene scene = NewGame();
		Run(61);
		// 61 s shows 01:01, or 01:00 if the last refresh came before the minute's last second.
		Assert.Matches("^01:0[01]$", scene.RMS.GameTimeText.text);

		// Refreshed every half second: it holds between refreshes.
		float shown = Global.GameTime;
		// Steps one frame at a time, up to 30 frames, until GameTime changes, so the checks below
		// start just after a refresh.
		for (int f = 0; f < 30 && Global.GameTime == shown; f++)
			Run(0.02f);
		float refreshed = Global.GameTime;
		// 0.4 s shows no change, while 0.6 s in all passes the next half-second refresh.
		Run(0.4f);
		Assert.Equal(refreshed, Global.GameTime);
		Run(0.2f);
		Assert.True(Global.GameTime > refreshed);
	}

	[Fact]
	public void LasVegas_ShowsEndAndEndsTheGame()
	{
		GameScene scene = NewGame();
		scene.Throttle.value = 20;
		Run(600);
		Assert.False(scene.RMS.EndButton.activeSelf);
		// 44160 is 40960 + 3200, which is 3200 into the LAS_VEGAS tile and past its window's north
		// edge at 43960. The loop waits up to 60 more seconds for the train's north end to pass
		// it.
		for (int s = 0; s < 60 && X(scene.RMS.TrainNorthEnd) <= 44160; s++)
			Run(1);
		Run(0.02f);
		Assert.True(scene.RMS.EndButton.activeSelf);
		Assert.Contains("victory", Sounds(scene));

		// This calls EndGame as the console's end command does; after it, the clock text must stay
		// as it was.
		scene.RMS.EndGame();
		string time = scene.RMS.GameTimeText.text;
		Run(2);
		Assert.True(Global.DoNotRun);
		Assert.Equal(time, scene.RMS.GameTimeText.text);
	}
}
