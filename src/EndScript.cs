using UnityEngine;

// The objects at the two ends of a loco or cut.
public class EndScript : MonoBehaviour
{
	public GameObject NorthEnd;
	public GameObject SouthEnd;
}
