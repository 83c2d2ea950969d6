using UnityEngine;

public class qiaotixing1 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Only the day of the month is compared. Once the object is inactive, this check no longer
		// runs.
		if (PlayerPrefs.GetInt ("VIPQDDAY") == System.DateTime.Now.Day) {
			transform.GetComponent<Transform>().gameObject.SetActive(false);
		}
	}
}
