using UnityEngine;

public class closePrehistoric : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		// The path climbs two levels to the panel, so moving this object breaks the lookup and
		// throws.
		transform.Find ("../../bargain_Prehistoric01").GetComponent<Transform> ().gameObject.SetActive (false);
	}
}
