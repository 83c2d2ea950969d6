using UnityEngine;

public class vip111 : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the same vip panel as the vip script.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../vip").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
