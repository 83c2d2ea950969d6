/*
 * Works like ONEBUY with a different product and a null third argument: a click calls
 * Plugin_Qin.Instance.Buy and sets onebuy1yuan to 1, and tanchuvipqd hides onebuy.
 */
using UnityEngine;

public class ONEBUY1 : MonoBehaviour



{
	public GameObject onebuy ;
	public GameObject VIPQD;
	public static ONEBUY1 ob1;
	void Start () {
	ob1 =this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnMouseDown ()
	{
        Plugin_Qin.Instance.Buy("限时礼包-福克战斗机", null, null, "限时礼包-福克战斗机", true);
		PlayerPrefs.SetInt("onebuy1yuan" , 1);
        
        
	}

	public void tanchuvipqd ()
	{
		onebuy.SetActive(false);
	
	}




    

}
