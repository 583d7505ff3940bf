/*
 * Drives one locomotive's physics, speed readout, coupler hit-testing and engine sound according
 * to its state. Update copies the sliders into shared Global player values. FixedUpdate turns
 * those values into forces: the player loco from its own sliders, helper locos by copying the
 * player's brake or force, and idle locos by braking against their own motion. MouseButtonDown
 * writes this loco's joint or body into Global.CoupleValues for the coupling code.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocoScript : MonoBehaviour
{
	[HideInInspector]
	public int MyIndex;

	/// <summary>
	/// Set to IDLE in Awake and changed afterwards from outside, through SetLocoState or by direct
	/// assignment.
	/// </summary>
	public Global.enumLocoState LocoState;

	public Slider throttleSlider;
	public Slider brakeSlider;
	public Image brakeImage;
	public Toggle reverseToggle;
	private Global.strucFIFO Speed_FIFO;

	public TMPro.TMP_Text speedText;

	/// <summary>
	/// Used for the readout only: 71.52436 (MAXIMUM_SPEED) times 1.1185 gives about 80, the highest
	/// speed the readout reaches under throttle.
	/// </summary>
	private const float MPS_TO_MPH = 1.1185f;
	private const float THROTTLE_MULTIPLIER = 8f;
	private const float MAXIMUM_SPEED = 71.52436f;
	private const float BRAKE_MULTIPLIER = 0.7f;
	private Color brakeGreen = new Color(0, 0.75f, 0, 1);

	[HideInInspector]
	public Rigidbody2D RB2;
	[HideInInspector]
	public float RB2_Anchor_X;
	[HideInInspector]
	public DistanceJoint2D DJ2;
	private void Awake()
	{
		RB2 = GetComponent<Rigidbody2D>();
		DJ2 = GetComponent<DistanceJoint2D>();
		// Kept so that a joint connecting to this loco's body can line its connected anchor up
		// with this loco's anchor x.
		RB2_Anchor_X = DJ2.anchor.x;

		// Every loco starts uncoupled, and only the coupling code connects and enables this joint.
		DJ2.connectedBody = null;
		DJ2.enabled = false;

		Speed_FIFO = new Global.strucFIFO(50);

		LocoState = Global.enumLocoState.IDLE;

		StartEngine();
	}

	public void SetLocoState(Global.enumLocoState LS)
	{
		LocoState = LS;
	}

	private void Update()
	{
		if (Global.DoNotRun)
			return;

		switch (LocoState)
		{
			case Global.enumLocoState.PLAYER:
				Global.PlayerThrottle = throttleSlider.value * THROTTLE_MULTIPLIER;
				// The brake multiplier is applied here and again in FixedUpdate, so a brake slider
				// of 1 becomes 0.7 here and then a force of 0.49 times minus the velocity.
				Global.PlayerBrake = brakeSlider.value * BRAKE_MULTIPLIER;
				break;
		}
	}

	private void FixedUpdate()
	{
		if (Global.DoNotRun)
			return;

		switch (LocoState)
		{
			case Global.enumLocoState.IDLE:
				// A loose loco moving faster than 1 is pushed by minus its velocity, so it slows
				// down; below that speed it is left to drift.
				if (RB2.velocity.magnitude > 1)
					RB2.AddForce(-RB2.velocity);
				break;
			case Global.enumLocoState.HELPER:
				Vector3 hTemp;
				// Helpers copy the player's brake, or the last drive force set by the player
				// loco's FixedUpdate, in the player's direction along this loco's own right axis.
				if (Global.PlayerBrake > 0)
					hTemp = Global.PlayerBrake * BRAKE_MULTIPLIER * -RB2.velocity;
				else
					hTemp = Global.PlayerForce * Global.PlayerForward * transform.right;
				RB2.AddForce(hTemp);
				break;
			case Global.enumLocoState.PLAYER:
				// The speed that is stored and shown is the output of a 50-entry FIFO fed once per
				// physics step, not the raw speed; an output of 20, for example, displays as 22.
				Speed_FIFO.AddItem(RB2.velocity.magnitude);
				Global.PlayerSpeed = Speed_FIFO.Output;
				speedText.text = (Global.PlayerSpeed * MPS_TO_MPH).ToString("F0");

				Global.PlayerForward = 1f;
				if (reverseToggle.isOn)
					Global.PlayerForward = -1f;

				// Braking also zeroes the throttle slider, so the old throttle does not come back
				// when the brake is released.
				if (Global.PlayerBrake > 0)
				{
					brakeImage.color = Color.red;
					throttleSlider.value = 0;                   //throttle to 0
					Global.PlayerThrottle = 0;
					Global.PlayerForceVector = Global.PlayerBrake * BRAKE_MULTIPLIER * -RB2.velocity;
					RB2.AddForce(Global.PlayerForceVector);
				}
				else
				{
					brakeImage.color = brakeGreen;
					// Above the cap no drive force is added and PlayerForce drops to 0, so helpers
					// also stop pushing.
					if (RB2.velocity.magnitude < MAXIMUM_SPEED)
					{
						Global.PlayerForceVector = Global.PlayerThrottle * Global.PlayerForward * transform.right;
						Global.PlayerForce = Global.PlayerForceVector.magnitude;
						RB2.AddForce(Global.PlayerForceVector);
					}
					else
						Global.PlayerForce = 0;
				}
				break;
		}

		RunEngine();
	}

	public bool MouseButtonDown(Vector3 worldPosition)
	{
		// The coupler points lie 11.25 units ahead of and behind the loco's centre along its right
		// axis. A click within 8 units of one counts as a hit, and the north point is tested
		// first.
		Vector3 TestV = transform.position + 11.25f * transform.right;
		TestV.z = 0;
		if (Vector3.Distance(worldPosition, TestV) <= 8)     //north
		{
			// The north coupler supplies the joint that will be connected.
			Global.CoupleValues.DJ2 = DJ2;
			Global.CoupleValues.DJ2_type = Global.enumCoupleType.LOCO;
			Global.CoupleValues.DJ2_index = MyIndex;
			Global.CoupleValues.DJ2.connectedBody = DJ2.connectedBody;		//for the case when we want to just change the anchor
			return true;
		}

		TestV = transform.position - 11.25f * transform.right;
		TestV.z = 0;
		if (Vector3.Distance(worldPosition, TestV) <= 8)     //south
		{
			// The south coupler supplies the body and anchor x that another joint connects to.
			Global.CoupleValues.RB2 = RB2;
			Global.CoupleValues.RB2_anchor_X = RB2_Anchor_X;
			Global.CoupleValues.RB2_type = Global.enumCoupleType.LOCO;
			Global.CoupleValues.RB2_index = MyIndex;
			return true;
		}
		return false;
	}

	#region Engine
	public AudioSource EngineAS;
	public AudioClip EngineClip;
	private const float MIN_VOLUME = 0.2f;
	private const float MAX_VOLUME = 0.7f;
	private const float MIN_PITCH = 0.7f;
	private const float MAX_PITCH = 1f;
	/// <summary>
	/// Volume rises by 0.025 and pitch falls by 0.015 per unit of throttle slider, so a slider
	/// value of 20 gives 0.7 volume and 0.7 pitch.
	/// </summary>
	private const float VOLUME_SF = (MAX_VOLUME - MIN_VOLUME) / 20f;
	private const float PITCH_SF = (MIN_PITCH - MAX_PITCH) / 20f;

	private void StartEngine()
	{
		EngineAS.clip = EngineClip;
		EngineAS.loop = true;
		EngineAS.volume = MIN_VOLUME;
		EngineAS.pitch = 1;

		// A random delay of up to 5 seconds keeps the looping engines of different locos from
		// starting together.
		EngineAS.PlayDelayed(Random.Range(0f, 5f));
	}

	private void RunEngine()
	{
		if (LocoState == Global.enumLocoState.IDLE)
		{
			EngineAS.volume = MIN_VOLUME;
			EngineAS.pitch = 1;
			return;
		}

		// Reads this loco's own throttleSlider, whether it is a helper or the player.
		EngineAS.volume = MIN_VOLUME + throttleSlider.value * VOLUME_SF;
		EngineAS.pitch = 1 + throttleSlider.value * PITCH_SF;
	}
	#endregion
}
