using UnityEngine;

public class tuisong3 : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the tuisong3 panel, found two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../tuisong3").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
