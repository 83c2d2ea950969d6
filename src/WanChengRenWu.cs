/*
 * Runs a timed challenge. When the static attempt counter time is nonzero, Start shows the jishi
 * countdown and ticks CountDown once a second from 300 seconds. Update watches for the label
 * reaching 0分0秒 or text1 reading 100; either one stops the countdown, and renwu makes sure the
 * result panel is filled only once. Reaching 100 grants the next reward through suiji and shows
 * the tiaozhan panel under Screen_GameMode. A timeout shows how many of three attempts remain. The
 * success path and the third failure both set meirirenwu to 4 and reset time to 0.
 */
using System;
using UnityEngine;

public class WanChengRenWu : MonoBehaviour
{
	public GuiText text1;

	/// <summary>
	/// Static attempt count shared by all instances; 0 means no challenge is running, and 3 marks
	/// the last attempt.
	/// </summary>
	public static int time = 0;

	public static ProductInfo preb;

	private bool renwu;

	public static bool wanchengrenwu = false;

	private long nowTime;

	private bool isOver;

	public long startTime = 1435870304L;

	/// <summary>
	/// Seconds left on the countdown, starting at 300, which is five minutes.
	/// </summary>
	private long fixedTime = 300L;

	public static int choosejiangli;

	public static string jianglidongxi;

	private void Start()
	{
		if (WanChengRenWu.time == 0)
		{
			base.transform.FindChild("jishi").GetComponent<Transform>().gameObject.SetActive(false);
		}
		else
		{
			base.transform.FindChild("jishi").GetComponent<Transform>().gameObject.SetActive(true);
			base.transform.FindChild("jishi/Label").GetComponent<Transform>().gameObject.SetActive(true);
			// Seconds elapsed since a fixed date, computed from ticks at 10,000,000 per second;
			// the result is logged.
			this.nowTime = (DateTime.Now.Ticks - DateTime.Parse("2015-12-15").Ticks) / 10000000L;
			Debug.Log(this.nowTime.ToString());
			base.InvokeRepeating("CountDown", 0f, 1f);
		}
	}

	private void Update()
	{
		if (WanChengRenWu.time != 0 && (base.transform.FindChild("jishi/Label").GetComponent<GuiText>().Text.Equals("0分0秒") || this.text1.GetComponent<GuiText>().Text.Equals("100")))
		{
			base.CancelInvoke("CountDown");
			if (this.text1.GetComponent<GuiText>().Text.Equals("100") && !this.renwu)
			{
				this.suiji();
				base.transform.Find("../../Screen_GameMode/tiaozhan").GetComponent<Transform>().gameObject.SetActive(true);
				base.transform.Find("../../Screen_GameMode/tiaozhan/Label").GetComponent<GuiText>().TextID = 8031;
				base.transform.Find("../../Screen_GameMode/tiaozhan/Label1").GetComponent<GuiText>().Text = "奖励:" + WanChengRenWu.jianglidongxi;
				this.renwu = true;
				PlayerPrefs.SetInt("meirirenwu", 4);
				WanChengRenWu.time = 0;
			}
			else if (!this.renwu)
			{
				base.transform.FindChild("tiaozhan").GetComponent<Transform>().gameObject.SetActive(true);
				base.transform.FindChild("tiaozhan/Label").GetComponent<GuiText>().TextID = 8032;
				// The third attempt offers no retry; otherwise the label shows 3 - time attempts
				// left, e.g. time 1 gives 2.
				if (WanChengRenWu.time == 3)
				{
					base.transform.FindChild("tiaozhan/Label1").GetComponent<GuiText>().Text = "今日机会已经用完请明日再来";
					PlayerPrefs.SetInt("meirirenwu", 4);
					WanChengRenWu.time = 0;
				}
				else
				{
					base.transform.FindChild("tiaozhan/Label1").GetComponent<GuiText>().Text = "您还有" + (3 - WanChengRenWu.time) + "机会,请返回重新开始";
				}
				this.renwu = true;
			}
		}
	}

	private void CountDown()
	{
		this.fixedTime -= 1L;
		// Formats minutes and seconds: fixedTime 299 gives 4分59秒. At 0 it gives 0分0秒, which Update
		// detects.
		base.transform.FindChild("jishi/Label").GetComponent<GuiText>().Text = (this.fixedTime / 60L % 60L).ToString() + "分" + (this.fixedTime % 60L).ToString() + "秒";
	}

	/// <summary>
	/// Advances the stored tiaozhanjl index by one, for values 0 through 12, sets the matching
	/// choosejiangli key to 1 and records the reward name in jianglidongxi. From 13 on no branch
	/// matches, so nothing is stored and the previous jianglidongxi, possibly null, is returned.
	/// </summary>
	public string suiji()
	{
		if (PlayerPrefs.GetInt("tiaozhanjl") == 0)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 1);
			PlayerPrefs.SetInt("choosejiangli1", 1);
			WanChengRenWu.jianglidongxi = "对比度滤镜";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 1)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 2);
			PlayerPrefs.SetInt("choosejiangli11", 1);
			WanChengRenWu.jianglidongxi = "中黑线边框";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 2)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 3);
			PlayerPrefs.SetInt("choosejiangli3", 1);
			WanChengRenWu.jianglidongxi = "黑白滤镜";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 3)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 4);
			PlayerPrefs.SetInt("choosejiangli12", 1);
			WanChengRenWu.jianglidongxi = "粗白线边框";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 4)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 5);
			PlayerPrefs.SetInt("choosejiangli2", 1);
			WanChengRenWu.jianglidongxi = "深褐滤镜";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 5)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 6);
			PlayerPrefs.SetInt("choosejiangli10", 1);
			WanChengRenWu.jianglidongxi = "中白线边框";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 6)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 7);
			PlayerPrefs.SetInt("choosejiangli5", 1);
			WanChengRenWu.jianglidongxi = "暖色滤镜";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 7)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 8);
			PlayerPrefs.SetInt("choosejiangli9", 1);
			WanChengRenWu.jianglidongxi = "黑细线边框";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 8)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 9);
			PlayerPrefs.SetInt("choosejiangli9", 1);
			WanChengRenWu.jianglidongxi = "黑细线边框";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 9)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 10);
			PlayerPrefs.SetInt("choosejiangli4", 1);
			WanChengRenWu.jianglidongxi = "冷色滤镜";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 10)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 11);
			PlayerPrefs.SetInt("choosejiangli13", 1);
			WanChengRenWu.jianglidongxi = "粗黑线边框";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 11)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 12);
			PlayerPrefs.SetInt("choosejiangli7", 1);
			WanChengRenWu.jianglidongxi = "漂白滤镜";
		}
		else if (PlayerPrefs.GetInt("tiaozhanjl") == 12)
		{
			PlayerPrefs.SetInt("tiaozhanjl", 13);
			PlayerPrefs.SetInt("choosejiangli8", 1);
			WanChengRenWu.jianglidongxi = "细白线边框";
		}
		return WanChengRenWu.jianglidongxi;
	}
}
