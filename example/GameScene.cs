using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The scene as the Unity scene would hold it, built anew on the engine stand-in each time: five
// locos, the cut prefabs, the eleven tiles, the masters and the UI controls. The first frame
// starts the game.
public class GameScene
{
	/// <summary>
	/// Tile i spans i × 4096 to (i + 1) × 4096, so the eleven tiles end at 45056, and a point's
	/// tile is its x over this width, truncated.
	/// </summary>
	public const float TileWidth = 4096;
	/// <summary>
	/// Each name must be a public field of SetupMasterScript, since it is set by reflection below;
	/// Type.GetField gives null for a name it lacks, and SetValue then throws. The index also gives
	/// the tile's pivot, and even indices are the terminal tiles.
	/// </summary>
	public static readonly string[] TileNames = { "LA_1", "LA_IE_2", "IE_3", "TE_4", "LT_5", "LT_OAK_6", "OAK_7", "OAK_SP_8", "SP_9", "SP_LV_10", "LV_11" };
	const float LocoMass = 4;
	const float CarMass = 2;

	/// <summary>
	/// Every loco is handed these same controls, so whichever loco is played reads them; the
	/// console and the tests set them directly.
	/// </summary>
	public Slider Throttle = new Slider();
	public Slider Brake = new Slider();
	public Image BrakeImage = new Image();
	public Toggle Reverse = new Toggle();
	public TMPro.TMP_Text SpeedText = new TMPro.TMP_Text();
	public RunMasterscript RMS;
	public List<AudioSource> SoundSources = new List<AudioSource>();
	public List<BackgroundScript> Tiles = new List<BackgroundScript>();

	public GameScene(bool testLayout)
	{
		// Clears the live objects, the pending invokes and the clock, so a scene built after
		// another in the same process starts at time 0.
		StandIn.NewScene();
		List<GameObject> roots = new List<GameObject>();

		// Loco 0 stands on the main line in Los Angeles; the others stand south of it, off until
		// Setup turns them on.
		float[] locoX = { 500, 325, 250, 175, 100 };
		List<GameObject> locos = new List<GameObject>();
		for (int i = 0; i < 5; i++)
			locos.Add(MakeLoco(i, new Vector3(locoX[i], 0), i == 0));
		roots.AddRange(locos);
		// The prefabs are never added to roots, so they never become live: frames and
		// FindObjectOfType pass them over, and only copies made by Instantiate run. Index 0 holds
		// one car, index 1 two.
		List<GameObject> cutPrefabs = new List<GameObject> { MakeCut(1), MakeCut(2) };

		GameObject master = new GameObject("Master");
		roots.Add(master);
		SetupMasterScript SMS = master.AddComponent<SetupMasterScript>();
		SMS.Loco_Prefabs = locos;
		SMS.Cut_Prefabs = cutPrefabs;
		// Cut 0's north coupler meets loco 0's south coupler.
		SMS.StartLocation = new Vector3(locoX[0] - 22.5f, 0);
		SMS.CoupleSound = new AudioClip { name = "couple" };
		SMS.UncoupleSound = new AudioClip { name = "uncouple" };

		for (int i = 0; i < TileNames.Length; i++)
		{
			float pivot = i * TileWidth;
			GameObject tile = new GameObject(TileNames[i]);
			tile.transform.position = new Vector3(pivot, 0);
			roots.Add(tile);
			BackgroundScript BS = tile.AddComponent<BackgroundScript>();
			GameObject scenery = Child(tile, "Scenery", new Vector3(TileWidth / 2, 100));
			scenery.activeSelf = false;
			BS.AnimatedSprites = new List<GameObject> { scenery };
			BS.CutLocations = new List<Vector3>();
			BS.Turnouts = new List<TurnoutScript>();
			Tiles.Add(BS);

			Global.strucBackgroundSprite sprite = new Global.strucBackgroundSprite { BS = BS, Terminal = Global.enumTerminals.NONE, Pivot_X = pivot, Width = TileWidth };
			// Even index i is terminal i / 2: 0 is LOS_ANGELES, 2 INLAND_EMPIRE and 10 LAS_VEGAS,
			// the same tiles Global.TerminalSprites lists. Other tiles keep NONE and a window of 0
			// to 0.
			if (i % 2 == 0)
			{
				// A terminal tile: cut spots, a turnout and a delivery window, south to north.
				sprite.Terminal = (Global.enumTerminals)(i / 2);
				// Five spots 300 apart, from 600 into the tile: on tile 2, pivot 8192, they run
				// from 8792 to 9992.
				for (int k = 0; k < 5; k++)
					BS.CutLocations.Add(new Vector3(pivot + 600 + 300 * k, 0));
				BS.Turnouts.Add(MakeTurnout(tile, pivot + 2100));
				sprite.South_X = pivot + 2400;
				sprite.North_X = pivot + 3000;
			}
			typeof(SetupMasterScript).GetField(TileNames[i]).SetValue(SMS, sprite);
		}

		RMS = master.AddComponent<RunMasterscript>();
		RMS.coupleSoundSource = master.AddComponent<AudioSource>();
		RMS.LocoChangeSoundSource = master.AddComponent<AudioSource>();
		RMS.LocoChangeSound = new AudioClip { name = "loco change" };
		RMS.VLV_SoundSource = master.AddComponent<AudioSource>();
		RMS.VivaLasVegas = new AudioClip { name = "victory" };
		SoundSources.AddRange(new[] { RMS.coupleSoundSource, RMS.LocoChangeSoundSource, RMS.VLV_SoundSource });
		RMS.PlayerLocoSprite = new Sprite { name = "player" };
		RMS.HelperLocoSprite = new Sprite { name = "helper" };
		RMS.GameTimeText = new TMPro.TMP_Text();
		RMS.EndButton = new GameObject("EndButton") { activeSelf = false };
		RMS.LocoMovingPanel = new GameObject("LocoMovingPanel") { activeSelf = false };
		roots.Add(RMS.EndButton);
		roots.Add(RMS.LocoMovingPanel);
		// Frame sends Start in component order, so this script's Start, which runs the setup,
		// comes after any Start of the setup and run scripts added above.
		master.AddComponent<GameMasterScript>();

		if (testLayout)
		{
			// Three rows: two locos and a cut, two locos and a cut, a loco and a cut; neighbours'
			// couplers meet.
			TestMasterScript TMS = master.AddComponent<TestMasterScript>();
			TMS.Loco_Prefabs = locos;
			TMS.Cut_Prefabs = cutPrefabs;
			// A loco is 22.5 long, so the locos at 300 and 322.5 meet at 311.25, and a cut car at
			// 277.5 reaches 288.75, which is the south end of the loco at 300.
			TMS.Loco_Locations = new List<Vector3> { new Vector3(300, 0), new Vector3(322.5f, 0), new Vector3(300, 40), new Vector3(322.5f, 40), new Vector3(300, 80) };
			TMS.Cut_Locations = new List<Vector3> { new Vector3(277.5f, 0), new Vector3(277.5f, 40), new Vector3(277.5f, 80) };
		}

		StandIn.Load(roots.ToArray());
		StandIn.Frame();
	}

	static GameObject Child(GameObject parent, string name, Vector3 offset)
	{
		GameObject child = new GameObject(name);
		child.transform.position = parent.transform.position + offset;
		child.transform.parent = parent.transform;
		return child;
	}

	GameObject MakeLoco(int i, Vector3 position, bool active)
	{
		GameObject loco = new GameObject("Loco_" + i) { activeSelf = active };
		loco.transform.position = position;
		loco.AddComponent<Rigidbody2D>().mass = LocoMass;
		loco.AddComponent<DistanceJoint2D>().anchor = new Vector2(11.25f, 0);
		loco.AddComponent<SpriteRenderer>();
		LocoScript LS = loco.AddComponent<LocoScript>();
		LS.throttleSlider = Throttle;
		LS.brakeSlider = Brake;
		LS.brakeImage = BrakeImage;
		LS.reverseToggle = Reverse;
		LS.speedText = SpeedText;
		LS.EngineAS = loco.AddComponent<AudioSource>();
		LS.EngineClip = new AudioClip { name = "engine" };
		EndScript ES = loco.AddComponent<EndScript>();
		ES.NorthEnd = Child(loco, "NorthEnd", new Vector3(11.25f, 0));
		ES.SouthEnd = Child(loco, "SouthEnd", new Vector3(-11.25f, 0));
		return loco;
	}

	// A pack of cars 22.5 apart, north to south; each car's joint joins it to the car ahead, and
	// the north car's is the free coupler.
	static GameObject MakeCut(int nCars)
	{
		GameObject cut = new GameObject("Cut_" + nCars);
		PackScript PS = cut.AddComponent<PackScript>();
		PS.Cars = new List<GameObject>();
		for (int c = 0; c < nCars; c++)
		{
			GameObject car = Child(cut, "Car_" + c, new Vector3(-22.5f * c, 0));
			car.AddComponent<Rigidbody2D>().mass = CarMass;
			car.AddComponent<SpriteRenderer>();
			DistanceJoint2D DJ2 = car.AddComponent<DistanceJoint2D>();
			DJ2.anchor = new Vector2(11.25f, 0);
			if (c == 0)
				DJ2.enabled = false;
			else
				DJ2.connectedBody = PS.Cars[c - 1].GetComponent<Rigidbody2D>();
			PS.Cars.Add(car);
		}
		// The ends hang on the first and last car: for two cars with the north car at x, the north
		// end is at x + 11.25 and the south end at x − 33.75.
		EndScript ES = cut.AddComponent<EndScript>();
		ES.NorthEnd = Child(PS.Cars[0], "NorthEnd", new Vector3(11.25f, 0));
		ES.SouthEnd = Child(PS.Cars[nCars - 1], "SouthEnd", new Vector3(-11.25f, 0));
		return cut;
	}

	TurnoutScript MakeTurnout(GameObject tile, float x)
	{
		GameObject turnout = Child(tile, "Turnout", new Vector3(x - tile.transform.position.x, 0));
		TurnoutScript TS = turnout.AddComponent<TurnoutScript>();
		TS.mainEdgeCollider = turnout.AddComponent<EdgeCollider2D>();
		TS.branchEdgeCollider = turnout.AddComponent<EdgeCollider2D>();
		TS.mainBlockBoxCollider = turnout.AddComponent<BoxCollider2D>();
		TS.branchBlockBoxCollider = turnout.AddComponent<BoxCollider2D>();
		TS.turnoutControl = Child(turnout, "Control", new Vector3(0, 40));
		TS.turnoutControl.AddComponent<SpriteRenderer>();
		return TS;
	}
}
