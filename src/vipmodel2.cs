using UnityEngine;

public class vipmodel2 : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the vipmodel2 panel two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../vipmodel2").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
