using UnityEngine;

public class closeKids : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		// The path is relative to this object and goes two levels up; if the hierarchy changes,
		// the lookup fails and throws.
		transform.Find ("../../bargain_Kids01").GetComponent<Transform> ().gameObject.SetActive (false);
	}
}
