using UnityEngine;

public class vip : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the vip panel two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../vip").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
