using System.Collections.Generic;
using UnityEngine;

public class SetupMasterScript : MonoBehaviour
{
    //SETUP ARRAYS
    //Cut Prefabs
    public List<GameObject> Cut_Prefabs;

    //Loco Prefabs
    public List<GameObject> Loco_Prefabs;

    //Used to store loco start and destination after simulation is completed for first time
    public Vector3 StartLocation;
    public Global.enumTerminals StartCutDestination;

    //Locations
    public Global.strucBackgroundSprite LA_1;
    public Global.strucBackgroundSprite LA_IE_2;
    public Global.strucBackgroundSprite IE_3;
    public Global.strucBackgroundSprite TE_4;
    public Global.strucBackgroundSprite LT_5;
    public Global.strucBackgroundSprite LT_OAK_6;
    public Global.strucBackgroundSprite OAK_7;
    public Global.strucBackgroundSprite OAK_SP_8;
    public Global.strucBackgroundSprite SP_9;
    public Global.strucBackgroundSprite SP_LV_10;
    public Global.strucBackgroundSprite LV_11;

    //Sounds
    public AudioClip CoupleSound;
    public AudioClip UncoupleSound;

    private LocoScript LS;
    private RunMasterscript RMS;

    private List<strucCuts> BaseCuts;
    private int iPlayerCut;

    //REFERENCES
    private void Awake()
    {
        LS = FindObjectOfType<LocoScript>();
        RMS = FindObjectOfType<RunMasterscript>();

        //Create Sprite list
        List<Global.strucBackgroundSprite> SpriteList = new List<Global.strucBackgroundSprite>();
        // The insertion order fixes the index each background sprite gets in
        // Global.BackgroundSprites.
        SpriteList.Add(LA_1);
        SpriteList.Add(LA_IE_2);
        SpriteList.Add(IE_3);
        SpriteList.Add(TE_4);
        SpriteList.Add(LT_5);
        SpriteList.Add(LT_OAK_6);
        SpriteList.Add(OAK_7);
        SpriteList.Add(OAK_SP_8);
        SpriteList.Add(SP_9);
        SpriteList.Add(SP_LV_10);
        SpriteList.Add(LV_11);
        Global.BackgroundSprites = SpriteList;

        //Create cut list
        Global.Cuts = new List<Global.classCut>();

        //Sounds
        Global.CoupleSound = CoupleSound;
        Global.UncoupleSound = UncoupleSound;

        //Create Loco List
        Global.Locos = new List<Global.classLoco>();
        // MyIndex mirrors each loco's position in Global.Locos, so the two must stay in step.
        for (int Loco = 0; Loco < Loco_Prefabs.Count; Loco++)
        {
            Global.Locos.Add(new Global.classLoco(Loco_Prefabs[Loco]));
            Global.Locos[Loco].LS.MyIndex = Loco;
        }

    }

    public void Setup()
    {
        // Every background sprite is reinitialised before cuts claim spots from its cut location
        // list.
        for (int i = 0; i < Global.BackgroundSprites.Count; i++)
        {
            Global.BackgroundSprites[i].BS.Initialize();
        }




        //determine number of Locos in the simulation
        if (Global.GameEasier == 1)//Easy case
        {
            //Determine Number of locos between 1-2
            if (Global.GetProbability(3))
            {
                Global.nLocos = 1;
            }
            else
            {
                Global.nLocos = 2;
            }
        }
        else//Normal Case
        {
            //Determine Number of locos between 3-5
            Global.nLocos = Random.Range(3, 6);
        }

        //Turn Locos on


        //Loco 0 is always the player
        for (int Loco = 1; Loco < Global.nLocos; Loco++)
        {
            Global.Locos[Loco].GO.SetActive(true);
        }

        //make player loco
        Global.iPlayer = 0;
        Global.Locos[0].LS.SetLocoState(Global.enumLocoState.PLAYER);

        // Cuts must exist before cut 0 can be coupled below. MakeTrain runs last so it sees that
        // coupling.
        CreateCuts();

        //Connect Cut 0 to Loco_Player
        Global.Cuts[0].CS.DJ2.connectedBody = Global.Locos[0].LS.RB2;
        Global.Cuts[0].CS.DJ2.enabled = true;
        Global.Cuts[0].DJ2_coupled = true;
        Global.Cuts[0].DJ2_Type = Global.enumCoupleType.LOCO;
        Global.Cuts[0].DJ2_index = 0;

        RMS.MakeTrain();
    }
    /// <summary>
    /// Start and destination of a cut, held until the cut objects are instantiated.
    /// </summary>
    struct strucCuts
    {
        public Global.enumTerminals start;
        public Global.enumTerminals destination;

        public strucCuts(Global.enumTerminals strt, Global.enumTerminals dest)
        {
            start = strt;
            destination = dest;
        }
    }
    private void CreateCuts()
    {
        //Local Variables
        int nPrefab;
        GameObject CutObject;
        Global.enumTerminals enumTerminal_temp;

        //Base Local Variables
        Global.enumTerminals bStartTerminal;
        // Orders are kept at (int)terminal - 1, as CreateBaseCut writes them.
        int iStartTerminal = 0;
        int iMaxDestination = 0;
        int iDestination = 0;
        int iStartSprite = 0;
        int iCutLocation = 0;
        int bnOrdersAtStartTerminal = 0;
        int nCuts = 0;
        //A list is created to know the cut location and cut destination
        //When a cut is instantiated, all data is transferred to the cut object
        BaseCuts = new List<strucCuts>();

        //Instantiate Cut Sprites as cars(gameobjects)

        //FIRST CUT CREATED IN LA-LA IS ALWAYS CREATED FIRST THEN HOOKED UP TO LOCO 0


        //-------------------------create CUTS------------------------------------
        //LA Cuts at other terminals
        bStartTerminal = Global.enumTerminals.LOS_ANGELES;
        //Based on the number of locos, LA will need to deliver at least 1 cut a piece to other terminals.

        for (int Loco = 0; Loco < Global.nLocos; Loco++)
        {
            // The LA cut with the highest destination value becomes the player's cut. The strict >
            // keeps the first of any ties, and since every destination is above its start, some
            // cut is always picked.
            iDestination = (int)CreateBaseCut(bStartTerminal);
            if (iDestination > iMaxDestination)
            {
                iMaxDestination = iDestination;
                iPlayerCut = Loco;
            }
        }

        //INLAND EMPIRE CUTS AT OTHER TERMINALS

        bStartTerminal = Global.enumTerminals.INLAND_EMPIRE;
        iStartTerminal = (int)bStartTerminal - 1;
        bnOrdersAtStartTerminal = Global.Orders[iStartTerminal].Count;

        //Test to see if IE has any orders
        if (bnOrdersAtStartTerminal > 0)
        {
            // With the most locos (5), IE makes exactly one cut per order instead of a random
            // count.
            if (Global.nLocos == 5)
            {
                //Create 1 cut for each destination

                for (int i = 0; i < bnOrdersAtStartTerminal; i++)
                {
                    CreateBaseCut(bStartTerminal);
                }
            }
            else
            {
                //Determine Number of cuts to be created, 0-#Destinations
                nCuts = Random.Range(0, bnOrdersAtStartTerminal + 1);
                //rand 0-3 => 25%-0, 25%-1, 25&-2, 25%-3
                for (int i = 0; i < nCuts; i++)
                {
                    //Create Cut 0 or greater number of cuts
                    CreateBaseCut(bStartTerminal);

                }
            }
        }

        //LT Cuts at other terminals

        bStartTerminal = Global.enumTerminals.LATHROP;
        iStartTerminal = (int)bStartTerminal - 1;
        bnOrdersAtStartTerminal = Global.Orders[iStartTerminal].Count;

        if (bnOrdersAtStartTerminal > 0)
        {
            //Determine Number of cuts to be created, 0-#Destinations
            nCuts = Random.Range(0, bnOrdersAtStartTerminal + 1);
            //rand 0-3 => 25%-0, 25%-1, 25&-2, 25%-3
            for (int i = 0; i < nCuts; i++)
            {
                //Create Cut 0 or greater number of cuts
                CreateBaseCut(bStartTerminal);


            }
        }
        //OAK Cuts at other terminals

        bStartTerminal = Global.enumTerminals.OAKLAND;
        iStartTerminal = (int)bStartTerminal - 1;
        bnOrdersAtStartTerminal = Global.Orders[iStartTerminal].Count;

        if (bnOrdersAtStartTerminal > 0)
        {
            if (Global.nLocos == 5)
            {
                //Create 1 cut for each destination

                for (int i = 0; i < bnOrdersAtStartTerminal; i++)
                {
                    CreateBaseCut(bStartTerminal);
                }
            }
            else
            {
                //Determine Number of cuts to be created, 0-#Destinations
                nCuts = Random.Range(0, bnOrdersAtStartTerminal + 1);
                //rand 0-3 => 25%-0, 25%-1, 25&-2, 25%-3
                for (int i = 0; i < nCuts; i++)
                {
                    //Create Cut 0 or greater number of cuts
                    CreateBaseCut(bStartTerminal);


                }
            }
        }
        //SP Cuts at other terminals

        bStartTerminal = Global.enumTerminals.SPARKS;
        iStartTerminal = (int)bStartTerminal - 1;
        bnOrdersAtStartTerminal = Global.Orders[iStartTerminal].Count;

        if (bnOrdersAtStartTerminal > 0)
        {
            //Determine Number of cuts to be created, 0-#Destinations
            //Limit number of cuts at SPARKS to 2
            bnOrdersAtStartTerminal = Mathf.Min(bnOrdersAtStartTerminal,2);
            nCuts = Random.Range(0, bnOrdersAtStartTerminal + 1);
            for (int i = 0; i < nCuts; i++)
            {
                //Create Cut 0 or greater number of cuts
                CreateBaseCut(bStartTerminal);


            }

        }

        //Compile all cuts into for preliminary simulation
        Global.Cuts = new List<Global.classCut>();

        //Instantiate player cut first then all other cuts
        nPrefab = Random.Range(0, Cut_Prefabs.Count);
        CutObject = Instantiate(Cut_Prefabs[nPrefab], StartLocation, Quaternion.identity);
        enumTerminal_temp = BaseCuts[iPlayerCut].destination;
        Global.Cuts.Add(new Global.classCut(CutObject, StartLocation, enumTerminal_temp));
        Global.Cuts[0].CS.MyIndex = 0;
        Global.Cuts[0].CS.SetColor(Global.TerminalColors[(int)enumTerminal_temp]);

        //Create all non-player cuts
        for (int i = 0; i < BaseCuts.Count; i++)
        {
            // The player's base cut was already spawned above, so it is skipped here to avoid a
            // duplicate.
            if (i != iPlayerCut)
            {
                //Look up the background sprite of the terminal the cut is spawned at
                iStartSprite = Global.TerminalSprites[(int)BaseCuts[i].start];
                List<Vector3> templist = Global.BackgroundSprites[iStartSprite].BS.CutLocationsList;
                // The terminal must still have a free spot. Removing the chosen spot below keeps
                // two cuts from being placed on the same location of this sprite.
                iCutLocation = Random.Range(0, templist.Count);

                //Instantiate random cut prefab at available spot
                nPrefab = Random.Range(0, Cut_Prefabs.Count);
                CutObject = Instantiate(Cut_Prefabs[nPrefab], templist[iCutLocation], Quaternion.identity);
                enumTerminal_temp = BaseCuts[i].destination;
                Global.Cuts.Add(new Global.classCut(CutObject, templist[iCutLocation], enumTerminal_temp));
                // nPrefab is reused here as the index of the cut just added, which is also its
                // MyIndex.
                nPrefab = Global.Cuts.Count - 1;
                Global.Cuts[nPrefab].CS.MyIndex = nPrefab;
                Global.Cuts[nPrefab].CS.SetColor(Global.TerminalColors[(int)enumTerminal_temp]);
                templist.RemoveAt(iCutLocation);
            }
        }

        // This records how many cuts the round began with, the player cut included.
        Global.StartCuts = Global.Cuts.Count;


    }
    /// <summary>
    /// Builds one order from strt. Unity's integer Random.Range excludes its max, so the
    /// destination value always falls between strt + 1 and 5. A cut therefore only ever heads to a
    /// terminal later in the enum than where it starts.
    /// </summary>
    private Global.enumTerminals CreateBaseCut(Global.enumTerminals strt)
    {
        int tVal = Random.Range((int)strt + 1, 6);

        Global.enumTerminals dest = (Global.enumTerminals)tVal;

        BaseCuts.Add(new strucCuts(strt, dest));

        //Add to number of cuts at Terminal
        Global.Orders[tVal - 1].Add(false);

        return dest;
    }
}
