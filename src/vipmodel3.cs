using UnityEngine;

public class vipmodel3 : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the vipmodel3 panel two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../vipmodel3").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
