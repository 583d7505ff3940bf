/*
 * Builds a fixed test layout instead of a random one. Locos are placed at the Loco_Locations
 * entries, and loco 0 is made the player. A cut with a random prefab is spawned at each
 * Cut_Locations entry, bound for LOS_ANGELES and already marked delivered. The train is then built
 * through RunMasterscript.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestMasterScript : MonoBehaviour
{
    public List<GameObject> Loco_Prefabs;
    public List<Vector3> Loco_Locations;


    public List<GameObject> Cut_Prefabs;
    public List<Vector3> Cut_Locations;

    private RunMasterscript RMS;

    private void Awake()
    {
    }
    public void Setup()
    {

        for (int i = 0; i < Global.BackgroundSprites.Count; i++)
        {
            Global.BackgroundSprites[i].BS.Initialize();
        }

        //Setup All Locos in simulation
        for (int L = 0; L < Loco_Locations.Count; L++)
        {
            // Loco L takes Loco_Locations[L], so Global.Locos needs at least as many entries as
            // Loco_Locations.
            Global.Locos[L].GO.transform.position = Loco_Locations[L];
            Global.Locos[L].LS.SetLocoState(Global.enumLocoState.IDLE);
            Global.Locos[L].GO.SetActive(true);
        }

        //Make Loco 0 the player Loco
        Global.iPlayer = 0;
        // The loop above sets loco 0 to IDLE first, so this later call is what leaves it as the
        // player.
        Global.Locos[0].LS.SetLocoState(Global.enumLocoState.PLAYER);


        //Make all cuts as existing in Test and spawn in random location
        Global.enumTerminals enumTerminal = Global.enumTerminals.LOS_ANGELES;
        Global.Cuts = new List<Global.classCut>();
        for (int i = 0; i < Cut_Locations.Count; i++)
        {
            int nPrefab = Random.Range(0, Cut_Prefabs.Count);
            GameObject CutObject = Instantiate(Cut_Prefabs[nPrefab], Cut_Locations[i], Quaternion.identity);
            Global.Cuts.Add(new Global.classCut(CutObject, Cut_Locations[i],enumTerminal));
            // MyIndex equals the cut's position because Global.Cuts was recreated empty just above
            // and each cut is appended in order.
            Global.Cuts[i].CS.MyIndex = i;
            Global.Cuts[i].Delivered = true;

        }

        RMS = FindObjectOfType<RunMasterscript>();
        // MakeTrain runs only after every loco and cut is set up.
        RMS.MakeTrain();

    }
}
