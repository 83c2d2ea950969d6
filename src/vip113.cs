using UnityEngine;

public class vip113 : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the ONEBUY panel two levels above this object.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../ONEBUY").GetComponent<Transform>().gameObject.SetActive (false);
	}
}
