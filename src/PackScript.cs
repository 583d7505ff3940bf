using System.Collections.Generic;
using UnityEngine;

public class PackScript : MonoBehaviour
{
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
        // Cars is taken to be ordered north to south; it must hold at least one car or Awake
        // throws.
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
}
