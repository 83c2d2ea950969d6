using UnityEngine;

public class vipmodel : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the vipmodel panel two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../vipmodel").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
