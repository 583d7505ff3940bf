/*
 * Runs a play session. Each frame it turns mouse clicks into coupling, switch or locomotive-change
 * actions, plays only the background tile under the player loco, checks cut deliveries and detects
 * the finish, while FixedUpdate refreshes the clock. Coupler clicks go through the locos' and
 * cuts' MouseButtonDown methods, which fill Global.CoupleValues; Couple then joins or splits the
 * joint. MakeTrain rebuilds the train by walking the coupling links north and south from the
 * player loco, setting each loco's state and the train's end objects, and both coupling and
 * ChangeLoco end in it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RunMasterscript : MonoBehaviour
{
	/// <summary>
	/// MakeTrain builds one entry per loco, then one per cut. coupled and ctype say whether this
	/// item's north joint is connected and to which kind of item, and index is the encoded position
	/// of that item in the same list.
	/// </summary>
	struct strucLocoCut
	{
		public EndScript ES;
		public bool coupled;
		public Global.enumCoupleType ctype;
		public int index;
		public strucLocoCut(EndScript es, bool C, Global.enumCoupleType CT, int I)
		{
			ES = es;
			coupled = C;
			ctype = CT;
			index = I;
		}
	}
	//Game Sound Management
	public AudioSource coupleSoundSource;
	public AudioSource LocoChangeSoundSource;
	public AudioClip LocoChangeSound;

	//Loco Sprite
	public Sprite PlayerLocoSprite;
	public Sprite HelperLocoSprite;

	//Victory
	public AudioSource VLV_SoundSource;
	public AudioClip VivaLasVegas;

	//Destinations
	public List<Image> IE_Image;
	public List<Image> LT_Image;
	public List<Image> OAK_Iimage;
	public List<Image> SP_Image;
	public List<Image> LV_Image;

	//End Game
	private bool EndInProgress;
	public GameObject EndButton;

	//Time
	public TMPro.TMP_Text GameTimeText;
	private const float DELTA_TIME = 0.5f;
	private float gameTime;

	[HideInInspector]
	public GameObject TrainNorthEnd;
	[HideInInspector]
	public GameObject TrainSouthEnd;

	List<strucLocoCut> LocoCuts;

	public GameObject LocoMovingPanel;		//Cant change Locomotive while moving!
	void Awake()
	{
		EndInProgress = false;
		Global.StartTime = Time.time;
	}

    // Update is called once per frame
    void Update()
    {
		if (Global.DoNotRun)
			return;

		if (Input.GetMouseButtonDown(0))
		{
			Vector3 MouseDownLocation = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			MouseDownLocation.z = 0;

			// A click that hits two couplers toggles the coupling and rebuilds the train; the rest
			// of this frame, including the tile and finish checks, is skipped.
			if (CouplerSearch(MouseDownLocation))
			{
				MakeTrain();
				return;
			}
			else
			{
				for (int i = 0; i < Global.BackgroundSprites.Count; i++)        //Check for use switching
				{
					// Tiles are matched by x alone, so the first tile whose span holds the click
					// handles it and the search stops.
					if (MouseDownLocation.x >= Global.BackgroundSprites[i].Pivot_X
						&& MouseDownLocation.x <= (Global.BackgroundSprites[i].Pivot_X + Global.BackgroundSprites[i].Width))       //on tile now 
					{
						if (Global.BackgroundSprites[i].Terminal == Global.enumTerminals.NONE)      //no branches
							break;
						Global.BackgroundSprites[i].BS.MouseDown(MouseDownLocation);
						break;
					}
				}
			}
		}
		else if (Input.GetMouseButtonDown(1))
		{
			Vector3 MouseDownLocation = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			MouseDownLocation.z = 0;
			// Right-clicking within 8 units of a loco's centre selects that loco; clicking the
			// current player loco does nothing.
			for (int i=0; i < Global.Locos.Count; i++)
			{
				if (Vector3.Distance(Global.Locos[i].GO.transform.position, MouseDownLocation) < 8)
				{
					if (i == Global.iPlayer)
						break;
					ChangeLoco(i);
					break;
				}
			}
		}

		////////////////////////////////SPRITE TURN ON and OFF
		float playerX = Global.Locos[Global.iPlayer].GO.transform.position.x;
		// Only the tile with the player loco strictly inside its x span plays and all others are
		// switched off; SetPlay is called only when the state changes.
		for (int i = 0; i < Global.BackgroundSprites.Count; i++)
		{
			if ((playerX > Global.BackgroundSprites[i].Pivot_X) && (playerX < Global.BackgroundSprites[i].Pivot_X + Global.BackgroundSprites[i].Width))
			{
				if (!Global.BackgroundSprites[i].BS.Play)
					Global.BackgroundSprites[i].BS.SetPlay(true);
			}
			else
			{
				if (Global.BackgroundSprites[i].BS.Play)
					Global.BackgroundSprites[i].BS.SetPlay(false);
			}
		}
		////////////////////////////////SPRITE TURN ON and OFF

		SetOrders();

		///////// THE END
		if (!EndInProgress)
		{
			// Once the train's north end passes x 44160, the victory tune plays and the end button
			// appears; EndInProgress stops this from firing again.
			if (TrainNorthEnd.transform.position.x > 44160)
			{
				VLV_SoundSource.volume = 0.7f;
				VLV_SoundSource.PlayOneShot(VivaLasVegas);
				EndInProgress = true;
				EndButton.SetActive(true);
			}
		}
	}
	public void EndGame()
	{
		FindObjectOfType<GameMasterScript>().EndGame(GameMasterScript.enumEndGameReason.NORMAL);
	}

	private void FixedUpdate()
	{
		if (Global.DoNotRun)
			return;

		// gameTime starts at 0, so the first physics step updates the clock at once.
		if (Time.time > gameTime)
		{
			Global.GameTime = Time.time - Global.StartTime;
			GameTimeText.text = Global.FormatTime(Global.GameTime);
			gameTime = Time.time + DELTA_TIME;			//Update every 0.5 seconds
		}
	}
	private bool CouplerSearch(Vector3 worldPosition)
	{
		// Count is shared by both loops, so the second hit across all loco and then cut couplers
		// triggers Couple, and couplers after it are not tested.
		int Count = 0;
		for (int i=0; i < Global.Locos.Count; i++)
		{
			if (Global.Locos[i].LS.MouseButtonDown(worldPosition))
			{
				Count += 1;
				if (Count > 1)
				{
					Couple();
					return true;
				}
			}
		}
		for (int i=0; i < Global.Cuts.Count; i++)
		{
			if (Global.Cuts[i].CS.MouseButtonDown(worldPosition, i))
			{
				Count += 1;
				if (Count > 1)
				{ 
					Couple();
					return true;
				}
			}
		}
		return false;
	}

	private void Couple()
	{
		// Couple toggles the joint: an unconnected joint is joined to the recorded body, and a
		// connected one is released.
		if (Global.CoupleValues.DJ2.connectedBody == null)
		{
			Global.CoupleValues.DJ2.connectedBody = Global.CoupleValues.RB2;
			Global.CoupleValues.DJ2.enabled = true;

			if (Global.CoupleValues.DJ2_type == Global.enumCoupleType.LOCO)
			{
				// Records what this loco's north joint now holds so that MakeTrain can follow the
				// link.
				Global.Locos[Global.CoupleValues.DJ2_index].DJ2_coupled = true;
				Global.Locos[Global.CoupleValues.DJ2_index].DJ2_Type = Global.CoupleValues.RB2_type;
				Global.Locos[Global.CoupleValues.DJ2_index].DJ2_index = Global.CoupleValues.RB2_index;
			}
			else if (Global.CoupleValues.DJ2_type == Global.enumCoupleType.CUT)
			{
				Global.Cuts[Global.CoupleValues.DJ2_index].DJ2_coupled = true;
				Global.Cuts[Global.CoupleValues.DJ2_index].DJ2_Type = Global.CoupleValues.RB2_type;
				Global.Cuts[Global.CoupleValues.DJ2_index].DJ2_index = Global.CoupleValues.RB2_index;
			}

			coupleSoundSource.PlayOneShot(Global.CoupleSound, 1f);
			// The connected anchor keeps this joint's anchor y but takes the other side's anchor
			// x, so a joint anchor of (11, 0) with an RB2 anchor x of -11 gives (-11, 0).
			Vector3 TV = Global.CoupleValues.DJ2.anchor;
			TV.x = Global.CoupleValues.RB2_anchor_X;
			Global.CoupleValues.DJ2.connectedAnchor = TV;
		}
		else
		{
			Global.CoupleValues.DJ2.connectedBody = null;
			Global.CoupleValues.DJ2.enabled = false;

			if (Global.CoupleValues.DJ2_type == Global.enumCoupleType.LOCO)
				Global.Locos[Global.CoupleValues.DJ2_index].DJ2_coupled = false;
			else if (Global.CoupleValues.DJ2_type == Global.enumCoupleType.CUT)
				Global.Cuts[Global.CoupleValues.DJ2_index].DJ2_coupled = false;
			coupleSoundSource.PlayOneShot(Global.UncoupleSound, 1f);
		}
	}

	public void MakeTrain()		//picks player locomotive
	{
		// LocoCuts lists locos first and cuts after, so a link to cut i is stored as i + 5. This
		// lines up, and the Index < 5 test below holds, only when Global.Locos has five entries.
		LocoCuts = new List<strucLocoCut>();
		int Index;
		for (int i=0; i < Global.Locos.Count; i++)
		{
			// Every loco is reset to IDLE here and is promoted again below if it belongs to the
			// player's train.
			Global.Locos[i].LS.LocoState = Global.enumLocoState.IDLE;
			if (i == Global.iPlayer)
				Global.Locos[i].SR.sprite = PlayerLocoSprite;
			else
				Global.Locos[i].SR.sprite = HelperLocoSprite;
			Index = 0;
			if (Global.Locos[i].DJ2_coupled)
			{
				Index = Global.Locos[i].DJ2_index;
				if (Global.Locos[i].DJ2_Type == Global.enumCoupleType.CUT)
				{
					Index = Index + 5;
				}
			}
			LocoCuts.Add(new strucLocoCut(Global.Locos[i].ES, Global.Locos[i].DJ2_coupled, Global.Locos[i].DJ2_Type, Index));
		}
		for (int i = 0; i < Global.Cuts.Count; i++)
		{
			Index = 0;
			if (Global.Cuts[i].DJ2_coupled)
			{
				Index = Global.Cuts[i].DJ2_index;
				if (Global.Cuts[i].DJ2_Type == Global.enumCoupleType.CUT)
				{
					Index = Index + 5;
				}
			}
			LocoCuts.Add(new strucLocoCut(Global.Cuts[i].ES, Global.Cuts[i].DJ2_coupled, Global.Cuts[i].DJ2_Type, Index));
		}

		Global.Locos[Global.iPlayer].LS.LocoState = Global.enumLocoState.PLAYER;
		// Following each joint link from the player loco moves north. Every loco met on the way
		// becomes a helper, and the last item's NorthEnd becomes the train's north end.
		if (!LocoCuts[Global.iPlayer].coupled)
			TrainNorthEnd = LocoCuts[Global.iPlayer].ES.NorthEnd;
		else
		{
			Index = Global.iPlayer;
			while (LocoCuts[Index].coupled)
			{
				Global.enumCoupleType ctype = LocoCuts[Index].ctype;
				Index = LocoCuts[Index].index;
				if (ctype == Global.enumCoupleType.LOCO)
				{
					Global.Locos[Index].LS.LocoState = Global.enumLocoState.HELPER;
				}
			}
			TrainNorthEnd = LocoCuts[Index].ES.NorthEnd;
		}


		// GetIndex finds the item whose joint holds the given item, which is the next one south.
		// This loop walks south until none is found, making loco entries helpers and tracking the
		// south end.
		Index = GetIndex(Global.iPlayer);
		TrainSouthEnd = LocoCuts[Global.iPlayer].ES.SouthEnd;
		while (Index >= 0)
		{
			if (Index < 5)
				if (Index != Global.iPlayer)
					Global.Locos[Index].LS.LocoState = Global.enumLocoState.HELPER;
			TrainSouthEnd = LocoCuts[Index].ES.SouthEnd;
			Index = GetIndex(Index);
		}
	}

	private int GetIndex(int n)
	{
		// Returns the first coupled entry other than n whose link equals n, or -1 when nothing is
		// coupled to n.
		for (int i=0; i < LocoCuts.Count; i++)
		{
			if (i != n)
				if (LocoCuts[i].coupled)
					if (LocoCuts[i].index == n)
						return i;
		}
		return -1;
	}

	private void ChangeLoco(int iLoco)
	{
		// A helper is already in the player's train, so control swaps at once, even while moving,
		// and the old player loco becomes a helper.
		if (Global.Locos[iLoco].LS.LocoState == Global.enumLocoState.HELPER)      //Change Loco
		{
			Global.Locos[iLoco].LS.SetLocoState(Global.enumLocoState.PLAYER);
			Global.Locos[Global.iPlayer].LS.SetLocoState(Global.enumLocoState.HELPER);

			Global.iPlayer = iLoco;
			LocoChangeSoundSource.PlayOneShot(LocoChangeSound, 0.1f);
			MakeTrain();
		}
		else if (Global.Locos[iLoco].LS.LocoState == Global.enumLocoState.IDLE)
		{
			// An idle loco can take over only when the player loco's speed is at most 1; otherwise
			// a notice is shown for 3 seconds.
			if (Global.Locos[Global.iPlayer].LS.RB2.velocity.magnitude > 1)		//Cannot change locos while moving
			{
				LocoMovingPanel.SetActive(true);
				Invoke("RemoveLocoMovingPanel", 3f);
			}
			else
			{
				// The old player loco is not demoted here, because MakeTrain first resets every
				// loco to IDLE.
				Global.Locos[iLoco].LS.SetLocoState(Global.enumLocoState.PLAYER);
				Global.iPlayer = iLoco;
				LocoChangeSoundSource.PlayOneShot(LocoChangeSound, 0.1f);
				MakeTrain();
			}
		}
	}
	private void RemoveLocoMovingPanel()
	{
		LocoMovingPanel.SetActive(false);
	}

	private void SetOrders()
	{
		for (int i=0; i < Global.Cuts.Count; i++)
		{
			if (!Global.Cuts[i].Delivered)
			{
				int iDestSprite = Global.Cuts[i].iDestSprite;
				// A cut counts as delivered once it lies wholly between the destination tile's
				// South_X and North_X, and it is never checked again after that.
				if ((Global.Cuts[i].ES.SouthEnd.transform.position.x > Global.BackgroundSprites[iDestSprite].South_X) &&		//This is where the correct spot to place it
					(Global.Cuts[i].ES.NorthEnd.transform.position.x < Global.BackgroundSprites[iDestSprite].North_X))
				{
						Global.Cuts[i].Delivered = true;
						// Removes the first pending order for that destination. Destination's
						// numeric value minus 1 is the Orders index, so a value of 1 uses
						// Orders[0].
						Global.Orders[(int)Global.Cuts[i].Destination - 1].RemoveAt(0);
				}
			}
		}
	}
}
