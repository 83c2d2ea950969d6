using UnityEngine;

public class closeSea : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		// The sea button closes the DaVinci03 panel, two levels up from this object.
		transform.Find ("../../bargain_DaVinci03").GetComponent<Transform> ().gameObject.SetActive (false);
	}
}
