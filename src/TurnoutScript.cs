/*
 * Toggles a track switch between a main and a branch route when a click lands within 8 world units
 * of its control sprite. Each route enables its own edge collider and the other route's blocking
 * box collider. The control is coloured green for main and red for branch. The private flag main
 * records the current route.
 */
using UnityEngine;

public class TurnoutScript : MonoBehaviour
{
    //References
    public EdgeCollider2D mainEdgeCollider;
    public EdgeCollider2D branchEdgeCollider;
    public BoxCollider2D mainBlockBoxCollider;
    public BoxCollider2D branchBlockBoxCollider;

    public GameObject turnoutControl;

    private SpriteRenderer SR;

    private bool main;

    void Awake()
    {
        SR = turnoutControl.GetComponent<SpriteRenderer>();
        // SetMain writes SR.color, so SR must be fetched first; each turnout starts on main.
        SetMain();
    }

    /// <summary>
    /// Returns true only when the click was in range and the route toggled.
    /// </summary>
    public bool MouseButtonDown(Vector3 worldPosition)
    {
        //Test to see if worldposition is within range of the turnout control.
        if (Vector3.Distance(worldPosition, turnoutControl.transform.position) <= 8)
        {
            //If true the switch distance is correct and should toggle main
            if (main)
            {
                SetBranch();
            }
            else
            {
                SetMain();
            }

            return true;
        }
        return false;
    }
    void SetMain()
    {
        SR.color = Color.green;
        main = true;
        mainEdgeCollider.enabled = true;
        branchEdgeCollider.enabled = false;
        mainBlockBoxCollider.enabled = false;
        branchBlockBoxCollider.enabled = true;
    }
    void SetBranch()
    {
        SR.color = Color.red;
        main = false;
        mainEdgeCollider.enabled = false;
        branchEdgeCollider.enabled = true;
        mainBlockBoxCollider.enabled = true;
        branchBlockBoxCollider.enabled = false;
    }
}
