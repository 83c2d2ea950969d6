using UnityEngine;

public class hideshare1 : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// A missing key reads as 0, so the share button shows until hideshare1 is set to 1.
		if (PlayerPrefs.GetInt ("hideshare1") != 1) {
				transform.FindChild ("button_Share").GetComponent<Transform> ().gameObject.SetActive (true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
