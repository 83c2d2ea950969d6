/*
 * Drives a daily offer button. A tap buys the package named by the saved lunhuanModel key, and
 * once zhekoubuyed is 1 the Price label is relabelled.
 */
using UnityEngine;

public class taozhuangzhekou : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( PlayerPrefs.GetInt("zhekoubuyed") == 1) {
			transform.Find("Price").GetComponent<GuiText>().TextID = 8095;
			// Removing this script also stops taps from reaching OnMouseDown.
			Destroy (GetComponent ("taozhuangzhekou"));
		}
	}
	void OnMouseDown()
	{
		if(PlayerPrefs.GetString("lunhuanModel") != string.Empty || !PlayerPrefs.GetString("lunhuanModel").Equals(string.Empty))
		{
			Plugin_Miririo.Instance.Buy("今日特价套装",null,PlayerPrefs.GetString("lunhuanModel"),"今日特价套装",true);
		}
		Debug.Log ("今日特价套装:"+PlayerPrefs.GetString("lunhuanModel"));
	}
}
