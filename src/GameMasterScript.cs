/*
 * Starts each game with fresh empty order lists and DoNotRun cleared, then sets up through the
 * test-layout script if an active one is found, else through the normal setup script; EndGame only
 * sets DoNotRun, whatever its reason.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMasterScript : MonoBehaviour
{
	public enum enumEndGameReason { NORMAL }

	void Start()
	{
		// One order list per destination terminal, INLAND_EMPIRE to LAS_VEGAS.
		Global.Orders = new List<List<bool>>();
		// Five lists, for terminal values 1 to 5.
		for (int i = (int)Global.enumTerminals.INLAND_EMPIRE; i <= (int)Global.enumTerminals.LAS_VEGAS; i++)
			Global.Orders.Add(new List<bool>());
		Global.DoNotRun = false;

		TestMasterScript TMS = FindObjectOfType<TestMasterScript>();
		if (TMS != null)
			TMS.Setup();
		else
			FindObjectOfType<SetupMasterScript>().Setup();
	}

	public void EndGame(enumEndGameReason reason)
	{
		Global.DoNotRun = true;
	}
}
