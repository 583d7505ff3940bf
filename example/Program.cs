/*
 * Reads commands from standard input, one per line, until the input ends, and applies them to one
 * scene. Each line is split on spaces and matched on its first word joined to its word count. A
 * wrong count, an unknown word or a number that fails to parse all end at the unknown-command
 * message. The end command works only once the End button shows, and it ends the program.
 */
using System;
using System.Globalization;
using UnityEngine;

// Unity's part for a player at a console: builds the scene, runs the frames and feeds the mouse
// and the UI controls from commands read one a line.
public static class Program
{
	public static void Main(string[] args)
	{
		string mode = args.Length > 0 ? args[0] : "";
		// This is set before the scene is built, since the scene's own first frame runs the setup
		// that reads it.
		if (mode == "easy")
			Global.GameEasier = 1;      // as the menu that picks the level would
		GameScene scene = new GameScene(mode == "test");
		Console.WriteLine("Commands: throttle V, brake V, reverse on|off, click X Y, rclick X Y, end, run S, status");

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				continue;
			try
			{
				// For example, "throttle 5" is matched as "throttle2".
				switch (w[0] + w.Length)
				{
					case "throttle2":
						scene.Throttle.value = Math.Clamp(Number(w[1]), 0, 20);
						continue;
					case "brake2":
						scene.Brake.value = Math.Clamp(Number(w[1]), 0, 1);
						continue;
					case "reverse2" when w[1] == "on" || w[1] == "off":
						scene.Reverse.isOn = w[1] == "on";
						continue;
					case "click3":
					case "rclick3":
						StandIn.Click(w[0] == "click" ? 0 : 1, new Vector3(Number(w[1]), Number(w[2])));
						continue;
					case "run2":
						// Seconds are rounded to frames: "run 1" gives 1 / 0.02 = 50 frames.
						StandIn.RunFrames((int)Math.Round(Number(w[1]) / StandIn.FrameTime));
						continue;
					case "status1":
						Status(scene);
						continue;
					case "end1":
						// Ending is refused until the game itself has shown the End button.
						if (!scene.RMS.EndButton.activeSelf)
						{
							Console.WriteLine("The End button is not showing.");
							continue;
						}
						scene.RMS.EndGame();
						Console.WriteLine("Game over at " + scene.RMS.GameTimeText.text + ".");
						return;
				}
			}
			catch (FormatException) { }
			Console.WriteLine("Unknown command: " + line);
		}
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any locale.
	/// </summary>
	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static string Shown(GameObject go) => go.activeSelf ? "shows" : "hidden";

	// What a player would see.
	static void Status(GameScene scene)
	{
		Console.WriteLine($"time {scene.RMS.GameTimeText.text}  speed {scene.SpeedText.text} mph  brake {scene.BrakeImage.color}  loco-moving panel {Shown(scene.RMS.LocoMovingPanel)}  End button {Shown(scene.RMS.EndButton)}");
		for (int i = 0; i < Global.Locos.Count; i++)
		{
			Global.classLoco L = Global.Locos[i];
			if (L.GO.activeSelf)
				Console.WriteLine(FormattableString.Invariant($"loco {i} x {L.GO.transform.position.x:F1} {L.LS.LocoState} sprite {L.SR.sprite?.name} engine volume {L.LS.EngineAS.volume:F2} pitch {L.LS.EngineAS.pitch:F2}"));
		}
		for (int i = 0; i < Global.Cuts.Count; i++)
		{
			Global.classCut C = Global.Cuts[i];
			Console.WriteLine(FormattableString.Invariant($"cut {i} south {C.ES.SouthEnd.transform.position.x:F1} north {C.ES.NorthEnd.transform.position.x:F1} to {C.Destination} colour {C.CS.Cars[0].GetComponent<SpriteRenderer>().color} {(C.Delivered ? "delivered" : "not delivered")}"));
		}
		// Orders[i] belongs to terminal i + 1, so Orders[0] is INLAND_EMPIRE.
		string orders = "orders left:";
		for (int i = 0; i < Global.Orders.Count; i++)
			orders += " " + (Global.enumTerminals)(i + 1) + " " + Global.Orders[i].Count;
		Console.WriteLine(orders);
		string turnouts = "turnouts:", scenery = "scenery plays on:";
		for (int i = 0; i < scene.Tiles.Count; i++)
		{
			if (scene.Tiles[i].Play)
				scenery += " " + GameScene.TileNames[i];
			foreach (TurnoutScript TS in scene.Tiles[i].Turnouts)
				turnouts += $" {GameScene.TileNames[i]} {(TS.mainEdgeCollider.enabled ? "main" : "branch")} {TS.turnoutControl.GetComponent<SpriteRenderer>().color}";
		}
		Console.WriteLine(turnouts);
		Console.WriteLine(scenery);
		string sounds = "sounds:";
		foreach (AudioSource source in scene.SoundSources)
		{
			foreach (AudioClip clip in source.oneShots)
				sounds += " " + clip.name;
			// Clearing after printing makes each status show only the sounds played since the
			// previous one.
			source.oneShots.Clear();
		}
		Console.WriteLine(sounds);
	}
}
