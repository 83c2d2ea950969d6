/*
 * Each frame derives bundle keys from ownership keys in PlayerPrefs: when every product key in a
 * group equals 1, the matching bargain_ key is set to 1. This code only sets these keys and never
 * clears them. A product can count toward more than one bundle, such as Camel_airplane for both
 * bargain_Kids01 and bargain_Engines01.
 */
using UnityEngine;

public class monzo : MonoBehaviour {

	private int money = 10;

	public static  monzo mon;

	public bool s=false;

	// Use this for initialization
	void Start () {
			// mon exposes this instance to other code once Start has run.
			mon = this;
	}
	
	// Update is called once per frame
	void Update () {
		// An unset key reads as 0 through GetInt's default, so a product that was never recorded
		// counts as not owned.
		if(PlayerPrefs.GetInt("ScaniaFire")==1&&PlayerPrefs.GetInt("Camel_airplane")==1
		   &&PlayerPrefs.GetInt("Garbage_truck")==1&&PlayerPrefs.GetInt("Excavator")==1){
			PlayerPrefs.SetInt("bargain_Kids01",1);
		}

		if(PlayerPrefs.GetInt("DinoStegosaurus")==1&&PlayerPrefs.GetInt("DinoTriceratops")==1
		   &&PlayerPrefs.GetInt("DinoTyranosaurus2")==1){
			PlayerPrefs.SetInt("bargain_Prehistoric01",1);
		}

		if(PlayerPrefs.GetInt("Chopper")==1&&PlayerPrefs.GetInt("Chopper2")==1){
			PlayerPrefs.SetInt("bargain_BornToRide",1);
		}

		if(PlayerPrefs.GetInt("BeamEngine")==1&&PlayerPrefs.GetInt("Camel_airplane")==1
		   &&PlayerPrefs.GetInt("Stirling")==1&&PlayerPrefs.GetInt("Trevithick")==1){
			PlayerPrefs.SetInt("bargain_Engines01",1);
		}

		if(PlayerPrefs.GetInt("Colt1911")==1&&PlayerPrefs.GetInt("M4A1")==1&&PlayerPrefs.GetInt("SW_53")==1){
			PlayerPrefs.SetInt("bargain_Guns01",1);
		}

		// bargain_DaVinci01 needs all twelve keys listed here, including Stirling, which also
		// counts toward bargain_Engines01.
		if(PlayerPrefs.GetInt("PaddleBoat")==1&&PlayerPrefs.GetInt("WaterSaw")==1
		   &&PlayerPrefs.GetInt("AlternateRotation")==1&&PlayerPrefs.GetInt("CatapultL1")==1&&PlayerPrefs.GetInt("PillarLifter")==1
		   &&PlayerPrefs.GetInt("Drill")==1&&PlayerPrefs.GetInt("Hammer")==1&&PlayerPrefs.GetInt("LanternSystem")==1
		   &&PlayerPrefs.GetInt("MirrorGrinding")==1&&PlayerPrefs.GetInt("MirrorPolishingMachine")==1&&PlayerPrefs.GetInt("ReciprocatingMotion")==1
		   &&PlayerPrefs.GetInt("Stirling")==1){
			PlayerPrefs.SetInt("bargain_DaVinci01",1);
		}

		if(PlayerPrefs.GetInt("Curiosity")==1&&PlayerPrefs.GetInt("SpaceStationMir")==1){
			PlayerPrefs.SetInt("bargain_DaVinci02",1);
		}

		if(PlayerPrefs.GetInt("Bismarck")==1&&PlayerPrefs.GetInt("Titanic")==1){
			PlayerPrefs.SetInt("bargain_DaVinci03",1);
		}

	}

	public void Success(string productType)
	{
		
	}

	public static void JinBiCount(string BuyJinBi)
	{
		
	}
}
