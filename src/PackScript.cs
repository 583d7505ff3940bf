/*
 * Treats a list of cars as one coupled cut: the first car's distance joint is its north coupler
 * and the last car's rigidbody is its south coupler. MouseButtonDown reports clicks on either
 * coupler into Global.CoupleValues as a CUT. Cars must not be empty, since Awake reads Cars[0];
 * with a single car, both ends are that car.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackScript : MonoBehaviour
{
	[HideInInspector]
	public int MyIndex;

	public List<GameObject> Cars;

	[HideInInspector]
	public GameObject NorthCar;
	[HideInInspector]
	public GameObject SouthCar;

	[HideInInspector]
	public DistanceJoint2D DJ2;
	[HideInInspector]
	public Rigidbody2D RB2;
	void Awake()
    {
        NorthCar = Cars[0];
		DJ2 = NorthCar.GetComponent<DistanceJoint2D>();

		SouthCar = Cars[Cars.Count-1];
		RB2 = SouthCar.GetComponent<Rigidbody2D>();
    }

	public void SetColor(Color newColor)
	{
		for (int i=0; i < Cars.Count; i++)
			Cars[i].GetComponent<SpriteRenderer>().color = newColor;
	}

	public bool MouseButtonDown(Vector3 worldPosition, int index)
	{
		// As for a loco: the north car's coupler owns the joint, the south car's is the body
		// joined to.
		Vector3 TestV = NorthCar.transform.position + 11.25f * transform.right;
		TestV.z = 0;
		if (Vector3.Distance(worldPosition, TestV) <= 8)     //north
		{
			Global.CoupleValues.DJ2 = DJ2;
			Global.CoupleValues.DJ2_type = Global.enumCoupleType.CUT;
			// The index passed in by the caller is stored, not MyIndex, and Couple uses it to
			// index Global.Cuts.
			Global.CoupleValues.DJ2_index = index;
			return true;
		}

		TestV = SouthCar.transform.position - 11.25f * transform.right;
		TestV.z = 0;
		if (Vector3.Distance(worldPosition, TestV) <= 8)     //south
		{
			Global.CoupleValues.RB2 = RB2;
			// The anchor x is taken from the north car's joint and used when another joint
			// connects to this cut's south body.
			Global.CoupleValues.RB2_anchor_X = DJ2.anchor.x;
			Global.CoupleValues.RB2_type = Global.enumCoupleType.CUT;
			Global.CoupleValues.RB2_index = index;
			return true;
		}
		return false;
	}
}
