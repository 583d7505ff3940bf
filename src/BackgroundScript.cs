using System.Collections.Generic;
using UnityEngine;

// One background tile: its animated scenery, its cut spots and its turnouts.
public class BackgroundScript : MonoBehaviour
{
	public List<GameObject> AnimatedSprites;
	public List<Vector3> CutLocations;
	public List<TurnoutScript> Turnouts;

	[HideInInspector]
	public bool Play;
	[HideInInspector]
	public List<Vector3> CutLocationsList;

	public void SetPlay(bool play)
	{
		Play = play;
		for (int i = 0; i < AnimatedSprites.Count; i++)
			AnimatedSprites[i].SetActive(play);
	}

	// Every game starts with all of the tile's cut spots free.
	public void Initialize()
	{
		CutLocationsList = new List<Vector3>(CutLocations);
	}

	public void MouseDown(Vector3 worldPosition)
	{
		for (int i = 0; i < Turnouts.Count; i++)
		{
			if (Turnouts[i].MouseButtonDown(worldPosition))
				break;
		}
	}
}
