/*
 * Click handler that closes the libao panel and, when CloudLogin's isStart is set, opens one
 * follow-up panel: Chaozhi until ChaoZhiGift is 1, otherwise QD while TPQD is not 7, clearing
 * isStart before QD is shown.
 */
using UnityEngine;

public class libao : MonoBehaviour {

	public GameObject libaoo;
	public GameObject Chaozhi;
	public GameObject QD;

	public static libao lllll;

	// Use this for initialization
	void Start () {
			lllll = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		if(CloudLogin.Instance.isStart){	
			transform.Find ("../../libao").GetComponent<Transform> ().gameObject.SetActive (false);
			if (PlayerPrefs.GetInt ("ChaoZhiGift") != 1) {
					Chaozhi.SetActive (true);
			}else if(PlayerPrefs.GetInt ("TPQD")!=7) {
					CloudLogin.Instance.isStart = false;
					QD.SetActive (true);
			}
		}else{
			transform.Find ("../../libao").GetComponent<Transform> ().gameObject.SetActive (false);
		}
	}

	public void closeliaotuisong(){
		libaoo.gameObject.SetActive (false);
	}
}
