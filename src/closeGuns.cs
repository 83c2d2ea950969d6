using UnityEngine;

public class closeGuns : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		// The path climbs two levels from this object, so the panel must keep its place in the
		// hierarchy; a failed lookup throws here.
		transform.Find ("../../bargain_Guns01").GetComponent<Transform> ().gameObject.SetActive (false);
	}
}
