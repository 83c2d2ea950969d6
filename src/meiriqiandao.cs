using UnityEngine;

public class meiriqiandao : MonoBehaviour {

	public GameObject hub;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A flag of 1 moves to 2 only while hub is inactive; other values are left alone.
		if(PlayerPrefs.GetInt("meiriqiandao")==1&&hub.activeSelf==false){
			PlayerPrefs.SetInt("meiriqiandao",2);
		}

		if(PlayerPrefs.GetInt("jinrimoxintixing")==1&&hub.activeSelf==false){
			PlayerPrefs.SetInt("jinrimoxintixing",2);
		}
	}
}
