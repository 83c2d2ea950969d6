/*
 * Rotates a daily bargain package through eight slots and keeps its state in PlayerPrefs.
 * taozhuangzhekou picks a package when the day of the month changes, then saves the package name,
 * the next slot and the day. shownext walks the same slots into its own field. Update and
 * Closezhekou act on the sibling object named by the saved package.
 */
using UnityEngine;
using System;

public class test : MonoBehaviour {
	public static test t;
	/// <summary>
	/// Holds the current slot from 1 to 8, is shared by both walks, and persists between calls
	/// because it is static.
	/// </summary>
	public static int lunhuan = 1;
	public static string lunhuanModel=string.Empty;
	public static string shownextModel=string.Empty;
	// Use this for initialization
	void Start () 
	{
		Debug.Log ("走这1");
		t = this;
	}
	// Update is called once per frame
	void Update ()
	{
		// If either the offer flag or the package's own key is 1, the sibling's buy button is
		// relabelled and its buy script is removed.
		if( PlayerPrefs.GetInt("zhekoubuyed") == 1 || PlayerPrefs.GetInt(PlayerPrefs.GetString("lunhuanModel")) == 1) {
			transform.Find("../"+ PlayerPrefs.GetString("lunhuanModel")+"/buylibao/Price").GetComponent<GuiText>().TextID = 8095;
			Destroy (transform.Find("../"+ PlayerPrefs.GetString("lunhuanModel")+"/buylibao").GetComponent("taozhuangzhekou"));
		}
	}
	public static string taozhuangzhekou()
	{
		lunhuanModel = PlayerPrefs.GetString("lunhuanModel");
		// A missing key reads as 0, so the default slot 1 is kept.
		if(PlayerPrefs.GetInt("lunhuan") != 0)
		{
			lunhuan = PlayerPrefs.GetInt("lunhuan");
		}


		Debug.Log("走这");

		// Only the day of the month is compared. After today's day is saved below, later calls
		// skip the walk and return the stored name.
		if(PlayerPrefs.GetInt("tangzhuangzhekoutime") != System.DateTime.Now.Day)
		{
			PlayerPrefs.SetInt("zhekoubuyed",0);
			Debug.Log(PlayerPrefs.GetInt("tangzhuangzhekoutime")+"这");

			// The checks fall through in order, because a bought package bumps lunhuan and the
			// next if then tests the following slot. For example, with slots 1 and 2 bought and
			// slot 3 not bought, lunhuanModel becomes bargain_Kids01.
			if(lunhuan == 1)
			{
				if(PlayerPrefs.GetInt("bargain_DaVinci01") == 1)
				{
					Debug.Log("bargain_DaVinci01存在？");
					lunhuan++;
				}
				else
				{
					lunhuanModel = "bargain_DaVinci01";
				}
			}	
			Debug.Log("lunhuan"+lunhuan);
			if(lunhuan == 2)
			{
				if(PlayerPrefs.GetInt("bargain_Engines01") == 1)
				{
					lunhuan++;
				}
				else
				{
					lunhuanModel = "bargain_Engines01";
				}
			}
			if(lunhuan == 3)
			{
				if(PlayerPrefs.GetInt("bargain_Kids01") == 1)
				{
					lunhuan++;
				}
				else
				{
					lunhuanModel = "bargain_Kids01";
				}
			}
			if(lunhuan ==4)
			{
				if(PlayerPrefs.GetInt("bargain_Prehistoric01") == 1)
				{
					lunhuan++;
				}
				else
				{
					lunhuanModel = "bargain_Prehistoric01";
				}
			}
			if(lunhuan == 5)
			{
				if(PlayerPrefs.GetInt("bargain_BornToRide") == 1)
				{
					lunhuan++;
				}
				else
				{
					lunhuanModel = "bargain_BornToRide";
				}
			}
			if(lunhuan == 6)
			{
				if(PlayerPrefs.GetInt("bargain_Guns01") == 1)
				{
					lunhuan++;
				}
				else
				{
					lunhuanModel = "bargain_Guns01";
				}
			}
			// Slots 7 and 8 also need showV4 or showV5 set to 1. Otherwise the slot is passed
			// over, and lunhuanModel keeps the name loaded at the start.
			if(lunhuan == 7 && PlayerPrefs.GetInt("showV4") == 1)
			{
				if(PlayerPrefs.GetInt("bargain_DaVinci02") == 1)
				{
					lunhuan++;
				}
				else
				{
					lunhuanModel = "bargain_DaVinci02";
				}
			}
			if(lunhuan == 8 && PlayerPrefs.GetInt("showV5") == 1)
			{
				if(PlayerPrefs.GetInt("bargain_DaVinci03") == 1)
				{
					lunhuan++;
				}
				else
				{
					lunhuanModel = "bargain_DaVinci03";
				}
			}
			
			
			// Moves past the chosen slot and wraps to 1 above 8. If Kids01 is chosen at slot 3, 4
			// is saved. If all eight are bought, the count reaches 10 and wraps to 1.
			lunhuan ++;
			if(lunhuan > 8)
			{
				lunhuan = 1;
			}

			PlayerPrefs.SetInt("tangzhuangzhekoutime",DateTime.Now.Day);//保存zhekouday

			PlayerPrefs.SetString("lunhuanModel",lunhuanModel);//保存次轮回要购买的套装；

			PlayerPrefs.SetInt("lunhuan",lunhuan);//保存下次轮回
				
		}

		Debug.Log ("看下modle是什么"+lunhuanModel);

		return lunhuanModel;
	}
	/// <summary>
	/// Hides the sibling named by the saved package. If that package's own key is 1, it also sets
	/// zhekoubuyed, which Update and taozhuangzhekou treat as bought.
	/// </summary>
	public void Closezhekou()
	{
		transform.Find("../"+ PlayerPrefs.GetString("lunhuanModel")).GetComponent<Transform>().gameObject.SetActive(false);
		Debug.Log(PlayerPrefs.GetString("lunhuanModel")+"阿明1231321");
		if(PlayerPrefs.GetInt(PlayerPrefs.GetString("lunhuanModel")) == 1)
		{
			Debug.Log ("已经购买成功");
			PlayerPrefs.SetInt("zhekoubuyed",1);
		}
	}
	/// <summary>
	/// Walks the same slots without the day check or the showV flags and writes to shownextModel.
	/// It advances the shared lunhuan past bought packages but neither wraps nor saves it.
	/// </summary>
	public static string shownext()
	{
		if(lunhuan == 1)
		{
			if(PlayerPrefs.GetInt("bargain_DaVinci01") == 1)
			{
				Debug.Log("bargain_DaVinci01存在？");
				lunhuan++;
			}
			else
			{
				shownextModel = "bargain_DaVinci01";//次序使用
			}
			
		}
		if(lunhuan == 2)
		{
			if(PlayerPrefs.GetInt("bargain_Engines01") == 1)
			{
				lunhuan++;
			}
			else
			{
				shownextModel = "bargain_Engines01";
			}
		}
		if(lunhuan == 3)
		{
			if(PlayerPrefs.GetInt("bargain_Kids01") == 1)
			{
				lunhuan++;
			}
			else
			{
				shownextModel = "bargain_Kids01";
			}
		}
		if(lunhuan ==4)
		{
			if(PlayerPrefs.GetInt("bargain_Prehistoric01") == 1)
			{
				lunhuan++;
			}
			else
			{
				shownextModel = "bargain_Prehistoric01";
			}
		}
		if(lunhuan == 5)
		{
			if(PlayerPrefs.GetInt("bargain_BornToRide") == 1)
			{
				lunhuan++;
			}
			else
			{
				shownextModel = "bargain_BornToRide";
			}
		}
		if(lunhuan == 6)
		{
			if(PlayerPrefs.GetInt("bargain_Guns01") == 1)
			{
				lunhuan++;
			}
			else
			{
				shownextModel = "bargain_Guns01";
			}
		}
		if(lunhuan == 7)
		{
			if(PlayerPrefs.GetInt("bargain_DaVinci02") == 1)
			{
				lunhuan++;
			}
			else
			{
				shownextModel = "bargain_DaVinci02";
			}
		}
		if(lunhuan == 8)
		{
			if(PlayerPrefs.GetInt("bargain_DaVinci03") == 1)
			{
				lunhuan++;
			}
			else
			{
				shownextModel = "bargain_DaVinci03";
			}
		}
		
	




		return shownextModel;
	}
}
