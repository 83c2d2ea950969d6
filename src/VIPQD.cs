/*
 * Runs an eight-step VIP daily sign-in kept in PlayerPrefs: VIPQD holds the last claimed step and
 * VIPQDDAY the day of month of that claim. OnMouseDown lets a player with youarevip nonzero claim
 * the next step when VIPQDDAY() reports a new day, and VIPQDFoundation grants that step's package
 * key and saves progress. Start and foreachIcon light the select and Icon children of the sibling
 * Icon1 to Icon8 objects. A non-VIP click hides VIPQD1 and shows QDTX.
 */
using System;
using UnityEngine;

public class VIPQD : MonoBehaviour
{
	private int VipQD;

	public GameObject QDTX;

	public GameObject VIPQD1;

	private void Start()
	{
		// On a new day the next icon is highlighted. For example, stored step 2 selects
		// Icon3/select3, while a same-day visit selects Icon2/select2. After the eighth step
		// Icon8/select8 stays selected.
		if (this.VIPQDDAY() && PlayerPrefs.GetInt("VIPQD") < 8)
		{
			base.transform.Find(string.Concat(new object[]
			{
				"../Icon",
				PlayerPrefs.GetInt("VIPQD") + 1,
				"/select",
				PlayerPrefs.GetInt("VIPQD") + 1
			})).GetComponent<Transform>().gameObject.SetActive(true);
		}
		else
		{
			base.transform.Find(string.Concat(new object[]
			{
				"../Icon",
				PlayerPrefs.GetInt("VIPQD"),
				"/select",
				PlayerPrefs.GetInt("VIPQD")
			})).GetComponent<Transform>().gameObject.SetActive(true);
		}
		this.foreachIcon();
	}

	private void Update()
	{
		if (!this.VIPQDDAY())
		{
			base.transform.FindChild("Price").GetComponent<GuiText>().TextID = 8159;
			this.foreachIcon();
		}
	}

	private void OnMouseDown()
	{
		if (PlayerPrefs.GetInt("youarevip") != 0)
		{
			this.VipQD = PlayerPrefs.GetInt("VIPQD");
			// Step 0 skips the new-day check; at step 8 or on a same-day click, the last branch
			// runs.
			if (this.VipQD == 0)
			{
				this.VIPQDFoundation("DinoTriceratops", 1);
			}
			else if (this.VipQD == 1 && this.VIPQDDAY())
			{
				this.VIPQDFoundation("Drill", 2);
			}
			else if (this.VipQD == 2 && this.VIPQDDAY())
			{
				this.VIPQDFoundation("Turtle", 3);
			}
			else if (this.VipQD == 3 && this.VIPQDDAY())
			{
				this.VIPQDFoundation("ClassicCar", 4);
			}
			else if (this.VipQD == 4 && this.VIPQDDAY())
			{
				this.VIPQDFoundation("Camel_airplane", 5);
			}
			else if (this.VipQD == 5 && this.VIPQDDAY())
			{
				this.VIPQDFoundation("Garbage_truck", 6);
			}
			else if (this.VipQD == 6 && this.VIPQDDAY())
			{
				this.VIPQDFoundation("M4A1", 7);
			}
			else if (this.VipQD == 7 && this.VIPQDDAY())
			{
				this.VIPQDFoundation("Curiosity", 8);
			}
			else if (PlayerPrefs.GetInt("fudongqiandao1") == 0)
			{
				fudongziti1.f.fudong();
			}
		}
		else
		{
			this.VIPQD1.gameObject.SetActive(false);
			this.QDTX.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Sets packgeName to 1, calling GetVIPQD on a first grant or GetVIPQD1 if it was already 1,
	/// then saves the step and today's day so VIPQDDAY() stays false until the day changes.
	/// </summary>
	private void VIPQDFoundation(string packgeName, int VIPQD)
	{
		if (PlayerPrefs.GetInt(packgeName) == 1)
		{
			this.GetVIPQD1(VIPQD);
		}
		else
		{
			PlayerPrefs.SetInt(packgeName, 1);
			this.GetVIPQD(VIPQD);
		}
		PlayerPrefs.SetInt("VIPQD", VIPQD);
		PlayerPrefs.SetInt("VIPQDDAY", DateTime.Now.Day);
		if (PlayerPrefs.GetInt("fudongqiandao1") == 0)
		{
			Debug.Log("恭喜");
			PlayerPrefs.SetInt("gongxigongxi1", 1);
			fudongziti1.f.fudong();
		}
	}

	public void GetVIPQD(int QD)
	{
	}

	public void GetVIPQD1(int QD)
	{
	}

	/// <summary>
	/// Only day of month is compared: a stored 5 reads false on any 5th.
	/// </summary>
	private bool VIPQDDAY()
	{
		return PlayerPrefs.GetInt("VIPQDDAY") != DateTime.Now.Day;
	}

	/// <summary>
	/// For each active select i, Icon i is shown, except when i equals VIPQD below 8: then Icon i
	/// is hidden and Icon i+1 shown, e.g. VIPQD 3 shows Icon4. If no select is active, Icon1 is
	/// shown.
	/// </summary>
	private void foreachIcon()
	{
		int num = 0;
		for (int i = 1; i <= 8; i++)
		{
			if (base.transform.Find(string.Concat(new object[]
			{
				"../Icon",
				i,
				"/select",
				i
			})).GetComponent<Transform>().gameObject.activeSelf)
			{
				num = 1;
				if (PlayerPrefs.GetInt("VIPQD") == i)
				{
					if (i == 8)
					{
						base.transform.Find(string.Concat(new object[]
						{
							"../Icon",
							i,
							"/Icon",
							i
						})).GetComponent<Transform>().gameObject.SetActive(true);
					}
					else
					{
						base.transform.Find(string.Concat(new object[]
						{
							"../Icon",
							i,
							"/Icon",
							i
						})).GetComponent<Transform>().gameObject.SetActive(false);
						base.transform.Find(string.Concat(new object[]
						{
							"../Icon",
							i + 1,
							"/Icon",
							i + 1
						})).GetComponent<Transform>().gameObject.SetActive(true);
					}
				}
				else
				{
					base.transform.Find(string.Concat(new object[]
					{
						"../Icon",
						i,
						"/Icon",
						i
					})).GetComponent<Transform>().gameObject.SetActive(true);
				}
			}
		}
		if (num == 0)
		{
			base.transform.Find("../Icon1/Icon1").GetComponent<Transform>().gameObject.SetActive(true);
		}
	}
}
