using UnityEngine;

public class vipmodel1 : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the vipmodel1 panel two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../vipmodel1").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
