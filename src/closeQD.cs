using UnityEngine;

public class closeQD : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		transform.Find ("../../Qiandao").GetComponent<Transform> ().gameObject.SetActive (false);
		// Zeroing the shared timer makes the floating text clear itself on its next frame.
		fudongziti.time = 0;
	}
}
