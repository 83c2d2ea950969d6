using UnityEngine;

public class closeSpace : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		// The space button closes the DaVinci02 panel, two levels up from this object.
		transform.Find ("../../bargain_DaVinci02").GetComponent<Transform> ().gameObject.SetActive (false);
	}
}
