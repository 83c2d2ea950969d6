using UnityEngine;

public class guanbirenwu : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		// The About panel sits two levels up; if the hierarchy changes, this lookup throws.
		transform.Find ("../../About").GetComponent<Transform> ().gameObject.SetActive (false);
	}
}
