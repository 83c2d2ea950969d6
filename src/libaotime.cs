/*
 * Runs a 48-hour (172800 s) countdown from first launch, shows the remaining time on a GuiText
 * each second and, when it runs out, sets the Libao and libaotimeout keys. Times are stored as
 * day-of-month*86400 + hour*3600 + minute*60 + second.
 */
using UnityEngine;

public class libaotime : MonoBehaviour {
	public long startTime = 1435870304;
	long nowTime;
	int fixedTime = 172800;
	string time = "24h";
	
	int t;
	int tt;
	int ttt;
	int tttt;
	int ttttt;

	int t1;
	int tt1;
	int ttt1;
	int tttt1;
	int ttttt1;

	// Use this for initialization
	void Start () {

		if(PlayerPrefs.GetString("libaonyr").Equals(string.Empty)){
			
			PlayerPrefs.SetString("libaonyr",System.DateTime.Now.ToShortDateString());
			PlayerPrefs.SetInt("sslibaoday",System.DateTime.Now.Day);
			PlayerPrefs.SetInt("sslibaomonth",System.DateTime.Now.Month);
			PlayerPrefs.SetInt("sslibaohour",System.DateTime.Now.Hour);
			PlayerPrefs.SetInt("sslibaominute",System.DateTime.Now.Minute);
			PlayerPrefs.SetInt("sslibaosec",System.DateTime.Now.Second);

			t=PlayerPrefs.GetInt("sslibaoday")*24*60*60;
			tt=PlayerPrefs.GetInt("sslibaohour")*60*60;
			ttt=PlayerPrefs.GetInt("sslibaominute")*60;
			tttt=PlayerPrefs.GetInt("sslibaosec");
			ttttt=t+tt+ttt+tttt;
			PlayerPrefs.SetInt("libaobijiaotime1",ttttt);
			
		}else {
			t1=System.DateTime.Now.Day*24*60*60;
			tt1=System.DateTime.Now.Hour*60*60;
			ttt1=System.DateTime.Now.Minute*60;
			tttt1=System.DateTime.Now.Second;
			ttttt1=t1+tt1+ttt1+tttt1;
			PlayerPrefs.SetInt("libaobijiaotime",ttttt1);

			ttttt=PlayerPrefs.GetInt("libaobijiaotime1");
			ttttt1=PlayerPrefs.GetInt("libaobijiaotime");
			// Remaining seconds are 172800 minus the elapsed difference. For example, a start on
			// day 3 at 10:00:00 (295200) and now day 4 at 10:00:00 (381600) leave 86400.
			fixedTime=172800-(ttttt1-ttttt);
			if(fixedTime<=0){
				CancelInvoke("CountDown");
				PlayerPrefs.SetInt("Libao",1);
			}
		}
		InvokeRepeating("CountDown", 0f, 1f);
	}
	
	// Update is called once per frame
	void Update () {
		if(fixedTime<=0){
			CancelInvoke ("CountDown");
			PlayerPrefs.SetInt("Libao",1);
			PlayerPrefs.SetInt("libaotimeout",1);
			// Setting fixedTime to 1 stops this block from matching again on later frames while
			// the countdown is cancelled.
			fixedTime=1;
		}

		// While youarelibao is 1, four keys are set to 1 on each frame.
		if (PlayerPrefs.GetInt ("youarelibao") == 1) {
			PlayerPrefs.SetInt("Libao",1);
			PlayerPrefs.SetInt("Fokker",1);
			PlayerPrefs.SetInt("paintSet_GermanAircraft",1);
			PlayerPrefs.SetInt("stickerSet_Luftwaffe01",1);
		}
	}

	void CountDown(){
		fixedTime--;
		if (fixedTime > 0) {
			// Shows h:m:s without zero padding; 90061 gives 25:1:1, and hours are not capped at
			// 24.
			GetComponent<GuiText>().Text = (fixedTime / 3600 % 60).ToString() + ":" + (fixedTime / 60 % 60) + ":" + (fixedTime % 60);
		}
		else {
			GetComponent<GuiText>().Text = string.Empty;
		}
			t1=System.DateTime.Now.Day*24*60*60;
			tt1=System.DateTime.Now.Hour*60*60;
			ttt1=System.DateTime.Now.Minute*60;
			tttt1=System.DateTime.Now.Second;
			ttttt1=t1+tt1+ttt1+tttt1;
			PlayerPrefs.SetInt("libaobijiaotime",ttttt1);
	}
}
