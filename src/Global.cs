using System.Collections.Generic;
using UnityEngine;

public static class Global
{
	public static bool DoNotRun;

	//Time
	public static float StartTime;
	public static float GameTime;

	public static string FormatTime(float seconds)
	{
		int S = (int)seconds;
		return (S / 60).ToString("00") + ":" + (S % 60).ToString("00");
	}

	public enum enumLocoState { IDLE, PLAYER, HELPER }
	public enum enumCoupleType { LOCO, CUT }
	// Terminals in line order from south to north; NONE marks a tile with no branch.
	public enum enumTerminals { LOS_ANGELES, INLAND_EMPIRE, LATHROP, OAKLAND, SPARKS, LAS_VEGAS, NONE }

	/// <summary>
	/// Keeps the last size values; Output is their mean.
	/// </summary>
	public struct strucFIFO
	{
		private float[] Values;
		private int Next;
		private int Count;

		public strucFIFO(int size)
		{
			Values = new float[size];
			Next = 0;
			Count = 0;
		}

		public void AddItem(float value)
		{
			Values[Next] = value;
			Next = (Next + 1) % Values.Length;
			if (Count < Values.Length)
				Count += 1;
		}

		public float Output
		{
			get
			{
				float Sum = 0;
				for (int i = 0; i < Count; i++)
					Sum += Values[i];
				return Sum / Count;
			}
		}
	}

	//Player
	public static float PlayerThrottle;
	public static float PlayerBrake;
	public static float PlayerForce;
	public static float PlayerForward;
	public static float PlayerSpeed;
	public static Vector3 PlayerForceVector;

	/// <summary>
	/// The pair being coupled: the north coupler's joint (DJ2) and the south coupler's body (RB2).
	/// </summary>
	public struct strucCoupleValues
	{
		public DistanceJoint2D DJ2;
		public enumCoupleType DJ2_type;
		public int DJ2_index;
		public Rigidbody2D RB2;
		public float RB2_anchor_X;
		public enumCoupleType RB2_type;
		public int RB2_index;
	}
	public static strucCoupleValues CoupleValues;

	/// <summary>
	/// A background tile, filled in the scene. The tile spans Pivot_X to Pivot_X + Width; South_X
	/// and North_X bound a terminal tile's delivery window.
	/// </summary>
	[System.Serializable]
	public struct strucBackgroundSprite
	{
		public BackgroundScript BS;
		public enumTerminals Terminal;
		public float Pivot_X;
		public float Width;
		public float South_X;
		public float North_X;
	}
	public static List<strucBackgroundSprite> BackgroundSprites;

	public static List<classLoco> Locos;
	public static List<classCut> Cuts;
	public static int iPlayer;
	public static int nLocos;
	public static int StartCuts;
	public static int GameEasier;

	//Sounds
	public static AudioClip CoupleSound;
	public static AudioClip UncoupleSound;

	public class classLoco
	{
		public GameObject GO;
		public LocoScript LS;
		public SpriteRenderer SR;
		public EndScript ES;
		public bool DJ2_coupled;
		public enumCoupleType DJ2_Type;
		public int DJ2_index;

		public classLoco(GameObject go)
		{
			GO = go;
			LS = go.GetComponent<LocoScript>();
			SR = go.GetComponent<SpriteRenderer>();
			ES = go.GetComponent<EndScript>();
		}
	}

	public class classCut
	{
		public GameObject GO;
		public PackScript CS;
		public EndScript ES;
		public enumTerminals Destination;
		public int iDestSprite;
		public bool Delivered;
		public bool DJ2_coupled;
		public enumCoupleType DJ2_Type;
		public int DJ2_index;

		public classCut(GameObject go, Vector3 location, enumTerminals destination)
		{
			GO = go;
			CS = go.GetComponent<PackScript>();
			ES = go.GetComponent<EndScript>();
			Destination = destination;
			iDestSprite = TerminalSprites[(int)destination];
		}
	}

	// One list per destination terminal from INLAND_EMPIRE on, read at (int)terminal - 1: an
	// entry per cut still to be delivered there.
	public static List<List<bool>> Orders;

	// By (int)terminal.
	public static Color[] TerminalColors =
	{
		new Color(1, 1, 1), new Color(1, 0.5f, 0), new Color(0, 0.5f, 1),
		new Color(1, 1, 0), new Color(0.6f, 0, 0.8f), new Color(1, 0, 0.5f)
	};

	// Each terminal's tile in BackgroundSprites, by (int)terminal.
	public static int[] TerminalSprites = { 0, 2, 4, 6, 8, 10 };

	// True one time in n.
	public static bool GetProbability(int n)
	{
		return Random.Range(0, n) == 0;
	}
}
