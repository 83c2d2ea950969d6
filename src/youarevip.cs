/*
 * Checks fourteen panels and side entry buttons every frame. The hub's BoxCollider is enabled only
 * while all of them are inactive, and it is disabled as soon as any one is active.
 */
using UnityEngine;

public class youarevip : MonoBehaviour {

	public GameObject bargain_DaVinci01;//画面的侧面入口Button1
	public GameObject bargain_Engines01;//画面的侧面入口Button2
	public GameObject bargain_Kids01;//画面的侧面入口Button3
	public GameObject bargain_Prehistoric01;//画面的侧面入口Button4
	public GameObject bargain_BornToRide;//画面的侧面入口Button5
	public GameObject bargain_Guns01;//画面的侧面入口Button6
	public GameObject bargain_DaVinci02;//画面的侧面入口Button7
	public GameObject bargain_DaVinci03;//画面的侧面入口Button8
	public GameObject Qiandao;//画面的侧面入口Button9
	public GameObject VIPQD;
	public GameObject QDTX;
	public GameObject ONEBUY;
	public GameObject hhub;
	public GameObject libao;
	public GameObject huawei;



	/// <summary>
	/// Per-frame snapshots of activeSelf for the fourteen checked objects, which do not include
	/// hhub.
	/// </summary>
	bool t1;
	bool t2;
	bool t3;
	bool t4;
	bool t5;
	bool t6;
	bool t7;
	bool t8;
	bool t9;
	bool t10;
	bool t11;
	bool t12;
	bool t13;
	bool t14;

	public bool Isvip = false; 
	long fixedTime1 = 604800;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// activeSelf reads each object's own flag, so an object under an inactive parent still
		// counts as active. Every field must be assigned, or these reads throw.
		t1 = this.bargain_DaVinci01.activeSelf;
		t2 = this.bargain_Engines01.activeSelf;
		t3 = this.bargain_Kids01.activeSelf;
		t4 = this.bargain_Prehistoric01.activeSelf;
		t5 = this.bargain_BornToRide.activeSelf;
		t6 = this.bargain_Guns01.activeSelf;
		t7 = this.bargain_DaVinci02.activeSelf;
		t8 = this.bargain_DaVinci03.activeSelf;
		t9 = this.Qiandao.activeSelf;
		t10 = this.VIPQD.activeSelf;
		t11 = this.QDTX.activeSelf;
		t12 = this.ONEBUY.activeSelf;
		t13 = this.libao.activeSelf;
		t14 = this.huawei.activeSelf;

		if(t1 == false && t2 == false && t3 == false && t4 == false && t5 == false && t6 == false && t7 == false && t8 == false && t9 == false && 
		   t10 == false && t11 == false && t12 == false && t13 == false && t14 == false)
		{
			this.hhub.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			this.hhub.GetComponent<BoxCollider>().enabled = false;
		}

	}
	
	void CountDown()//由于重复执行必须要这样写
	{
		

		
	}
}
