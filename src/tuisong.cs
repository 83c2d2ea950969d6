using UnityEngine;

public class tuisong : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the tuisong panel, found two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../tuisong").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
