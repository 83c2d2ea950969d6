using UnityEngine;

public class vipmodel4 : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the vipmodel4 panel two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../vipmodel4").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
