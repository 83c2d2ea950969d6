using UnityEngine;

public class guanbirenwu1 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		// The About1 panel sits two levels up; if the hierarchy changes, this lookup throws.
		transform.Find ("../../About1").GetComponent<Transform> ().gameObject.SetActive (false);
	}
}
