/*
 * Grants unlocks by writing PlayerPrefs flags. DuihuanMa sets the key named by PName to 1, adds a
 * fixed bundle of item keys for each bundle name it recognises, and finally sets PName + "1" to 0.
 * ShareJiangLi moves a ShareJL counter one step at a time from 0 to 5 and grants DinoTriceratops
 * on the last step.
 */
using UnityEngine;
using pelvavio.game;
using SimpleJSON;
using SA.IOSNative.Social;
using System;

public class DuiHuanMa : MonoBehaviour {

    public GameObject viptime;

	// Use this for initialization
	void Start () {
     
    }


	
	/// <summary>
	/// Names are matched exactly and case-sensitively with Equals, and only the first matching
	/// branch runs. An unknown name gets only the two writes on PName and PName + "1". A repeated
	/// call writes the same values again, so granting twice changes nothing.
	/// </summary>
	void DuihuanMa(string PName)
	{
        PlayerPrefs.SetInt(PName, 1);

        if (PName.Equals("bargain_DaVinci01"))
        {

            PlayerPrefs.SetInt("PaddleBoat", 1);
            PlayerPrefs.SetInt("WaterSaw", 1);
            PlayerPrefs.SetInt("AlternateRotation", 1);
            PlayerPrefs.SetInt("CatapultL1", 1);
            PlayerPrefs.SetInt("PillarLifter", 1);
            PlayerPrefs.SetInt("Drill", 1);
            PlayerPrefs.SetInt("Hammer", 1);
            PlayerPrefs.SetInt("LanternSystem", 1);
            PlayerPrefs.SetInt("MirrorGrinding", 1);
            PlayerPrefs.SetInt("MirrorPolishingMachine", 1);
            PlayerPrefs.SetInt("ReciprocatingMotion", 1);
            PlayerPrefs.SetInt("Stirling", 1);

        }


        else if (PName.Equals("bargain_Engines01"))

        {

            PlayerPrefs.SetInt("BeamEngine", 1);
            PlayerPrefs.SetInt("Camel_airplane", 1);
            PlayerPrefs.SetInt("Stirling", 1);
            PlayerPrefs.SetInt("Trevithick", 1);

        }

        else if (PName.Equals("bargain_Kids01"))

        {
            PlayerPrefs.SetInt("ScaniaFire", 1);
            PlayerPrefs.SetInt("Camel_airplane", 1);
            PlayerPrefs.SetInt("Garbage_truck", 1);
            PlayerPrefs.SetInt("Excavator", 1);
        }


        else if (PName.Equals("bargain_Prehistoric01"))

        {
            PlayerPrefs.SetInt("DinoStegosaurus", 1);
            PlayerPrefs.SetInt("DinoTriceratops", 1);
            PlayerPrefs.SetInt("DinoTyranosaurus2", 1);
        }

        else if (PName.Equals("bargain_BornToRide"))
        {
            PlayerPrefs.SetInt("bargain_BornToRide" , 1);
            PlayerPrefs.SetInt("Chopper", 1);
            PlayerPrefs.SetInt("Chopper2", 1);
        }

        else if (PName.Equals("bargain_Guns01"))

        {

            PlayerPrefs.SetInt("Colt1911", 1);
            PlayerPrefs.SetInt("M4A1", 1);
            PlayerPrefs.SetInt("SW_53", 1);
        
        }


        else if (PName.Equals("bargain_DaVinci02"))

        {
            PlayerPrefs.SetInt("Curiosity", 1);
            PlayerPrefs.SetInt("SpaceStationMir", 1);
        }

        else if (PName.Equals("bargain_DaVinci03"))

        {
            PlayerPrefs.SetInt("Bismarck", 1);
            PlayerPrefs.SetInt("Titanic", 1);

        }

        else if (PName.Equals("gamegift"))
        {
            PlayerPrefs.SetInt("youarelibao", 1);
            PlayerPrefs.SetInt("Fokker", 1);
            PlayerPrefs.SetInt("paintSet_GermanAircraft", 1);
            PlayerPrefs.SetInt("stickerSet_Luftwaffe01", 1);
            PlayerPrefs.SetInt("Libao", 1);
            libao.lllll.closeliaotuisong();

            if (PlayerPrefs.GetInt("vipbegintime") == 0)
            {
                PlayerPrefs.SetInt("youarevip", 1);
                PlayerPrefs.SetInt("DinoTriceratops", 1);
            }
        
        }

 



        // Runs for every name, matched or not, after any bundle writes.
        PlayerPrefs.SetInt(PName + "1", 0);
        

	}







    /// <summary>
    /// Each call moves ShareJL one step: 0 to 1, 1 to 2, and so on up to 4 to 5, which also grants
    /// DinoTriceratops. At 5 or any other value no branch matches and nothing changes, so that
    /// grant happens once.
    /// </summary>
    void ShareJiangLi()
    {
        if (PlayerPrefs.GetInt("ShareJL") == 0)
        {
            PlayerPrefs.SetInt("ShareJL", 1);


        }
        else if (PlayerPrefs.GetInt("ShareJL") == 1)
        {



            PlayerPrefs.SetInt("ShareJL", 2);

        }

        else if (PlayerPrefs.GetInt("ShareJL") == 2)
        {



            PlayerPrefs.SetInt("ShareJL", 3);

        }
        else if (PlayerPrefs.GetInt("ShareJL") == 3)
        {



            PlayerPrefs.SetInt("ShareJL", 4);

        }


        else if (PlayerPrefs.GetInt("ShareJL") == 4)
        {



            PlayerPrefs.SetInt("ShareJL", 5);
            PlayerPrefs.SetInt("DinoTriceratops", 1);
        }
        

       

}
}
