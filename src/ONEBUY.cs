/*
 * A click on this object starts a purchase through Plugin_Qin.Instance.Buy, then sets onebuy1yuan
 * to 1 whatever the purchase outcome. tanchuvipqd hides the onebuy object.
 */
using UnityEngine;

public class ONEBUY : MonoBehaviour



{
	public GameObject onebuy ;
	public GameObject VIPQD;
	public static ONEBUY ob;
	void Start () {
	ob =this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnMouseDown ()
	{
        Plugin_Qin.Instance.Buy("限时礼包-运动摩托车", null, "moto_race", "限时礼包-运动摩托车", true);
		PlayerPrefs.SetInt("onebuy1yuan" , 1);
        
        
	}

	public void tanchuvipqd ()
	{
		onebuy.SetActive(false);
	
	}


}
