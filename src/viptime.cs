/*
 * Runs a seven-day countdown from the first launch and raises VIP flags when it ends. The first
 * run saves a seconds stamp built from day, hour, minute and second. Later runs subtract that
 * stamp from the current one to find how much remains of 604800 seconds. CountDown ticks once a
 * second to update the labels, and Update sets the flags at zero.
 */
using UnityEngine;
using System;

public class viptime : MonoBehaviour {

	
	long nowTime;
	public long startTime = 1435870304;//开始时间
	/// <summary>
	/// Remaining seconds, where 604800 is seven days.
	/// </summary>
	int fixedTime = 604800;
	string time = "24h";
	
	int t,tt,ttt,tttt,ttttt;
	int t1,tt1,ttt1,tttt1,ttttt1;
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.GetString("vipnyr").Equals(string.Empty))
		{
			PlayerPrefs.SetString("vipnyr",System.DateTime.Now.ToShortDateString());
			PlayerPrefs.SetInt("ssvipday",System.DateTime.Now.Day);
			PlayerPrefs.SetInt("ssvipmonth",System.DateTime.Now.Month);
			PlayerPrefs.SetInt("ssviphour",System.DateTime.Now.Hour);
			PlayerPrefs.SetInt("ssvipminute",System.DateTime.Now.Minute);
			PlayerPrefs.SetInt("ssvipsec",System.DateTime.Now.Second);

			// The stamp is day*86400 + hour*3600 + minute*60 + second, so day 3 at 10:00:00 gives
			// 295200.
			t = PlayerPrefs.GetInt("ssvipday") * 24 * 60 * 60;
			tt = PlayerPrefs.GetInt("ssviphour") * 60 * 60;
			ttt = PlayerPrefs.GetInt("ssvipminute") * 60;
			tttt = PlayerPrefs.GetInt("ssvipsec");
			ttttt = t + tt + ttt + tttt;

			PlayerPrefs.SetInt("vipbijiaotime1",ttttt);

		}
		else
		{
			 t1 = System.DateTime.Now.Day * 24 * 60 * 60;
			 tt1 = System.DateTime.Now.Hour * 60 * 60;
			 ttt1 = System.DateTime.Now.Minute * 60;
			 tttt1 = System.DateTime.Now.Second;
			 ttttt1 = t1 + tt1 + ttt1 + tttt1;

			 PlayerPrefs.SetInt("vipbijiaotime",ttttt1);

			 ttttt = PlayerPrefs.GetInt("vipbijiaotime1");
			 ttttt1 = PlayerPrefs.GetInt("vipbijiaotime");

			// For example, a start of 295200 (day 3, 10:00) and a current 381600 (day 4, 10:00)
			// leave 604800 - 86400 = 518400.
			fixedTime =604800 -  (ttttt1 - ttttt);

			if(fixedTime <= 0)
			{

				CancelInvoke ("CountDown");
				PlayerPrefs.SetInt("vip",1);//vip在线
				PlayerPrefs.SetInt("vipbegintime",1);



			}
		}
		

		
		
		InvokeRepeating ("CountDown", 0, 1);//重复执行	
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Setting fixedTime to 1 afterwards stops this block from running again every frame.
		if(fixedTime <=0)
		{
			
			CancelInvoke ("CountDown");
			PlayerPrefs.SetInt("vip",1);//vip在线
			PlayerPrefs.SetInt("vipbegintime",1);
			PlayerPrefs.SetInt("viptimeout",1);//已经到时

			fixedTime = 1;
		}

		if(PlayerPrefs.GetInt("youarevip") == 1)
		{
			PlayerPrefs.SetInt("vip",1);
			PlayerPrefs.SetInt("vip1",0);
		}



		if(PlayerPrefs.GetInt("youarevip") == 1)
		{

			transform.Find ("../../../VIPQD/Label1").GetComponent<GuiText>().Text = "";
		}


	}
	
	
	void CountDown()//由于重复执行必须要这样写
	{
		fixedTime --;

		if(PlayerPrefs.GetInt("youarevip") != 1)
		{
			// The hour label appears only below 49 hours. 176400 seconds is 49 hours and is
			// skipped, while 172800 shows 48时0分.
			if((fixedTime / 3600) < 49)
			{
				GetComponent<GuiText>().Text = (fixedTime / 3600) + "时" + ((fixedTime / 60) % 60) + "分";
			}
			// Integer division gives days, hours mod 24 and minutes mod 60, so 518400 shows
			// 6天0时0分.
			transform.Find ("../../../VIPQD/Label1").GetComponent<GuiText>().Text = "VIP特权倒计时:"+ (fixedTime / 3600/24) + "天" +(fixedTime / 3600 % 24) + "时" + ((fixedTime / 60) % 60) + "分";
			transform.Find ("../../../QDTX/Label").GetComponent<GuiText>().Text = "VIP特权倒计时:"+ (fixedTime / 3600/24) + "天" +(fixedTime / 3600 % 24) + "时" + ((fixedTime / 60) % 60) + "分";
		}
		else if( fixedTime <= 0 )
		{
			transform.Find ("../../../VIPQD/Label1").GetComponent<GuiText>().Text = "";
			transform.Find ("../../../QDTX/Label").GetComponent<GuiText>().Text = "";
		}
	
		t1 = System.DateTime.Now.Day * 24 * 60 * 60;
		tt1 = System.DateTime.Now.Hour * 60 * 60;
		ttt1 = System.DateTime.Now.Minute * 60;
		tttt1 = System.DateTime.Now.Second;
		ttttt1 = t1 + tt1 + ttt1 + tttt1;
		
		PlayerPrefs.SetInt("vipbijiaotime",ttttt1);
		
	}
}
