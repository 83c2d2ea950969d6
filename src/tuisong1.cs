using UnityEngine;

public class tuisong1 : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the tuisong1 panel, found two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../tuisong1").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
