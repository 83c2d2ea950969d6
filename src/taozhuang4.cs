using UnityEngine;

public class taozhuang4 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnMouseUp(){
		// Deactivating the parent closes the whole window, this button included.
		transform.parent.GetComponent<Transform>().gameObject.SetActive(false);
	}
}
