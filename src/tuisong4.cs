using UnityEngine;

public class tuisong4 : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the tuisong4 panel, found two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../tuisong4").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
