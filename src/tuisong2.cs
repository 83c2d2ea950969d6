using UnityEngine;

public class tuisong2 : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the tuisong2 panel, found two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../tuisong2").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
