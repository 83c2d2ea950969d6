using UnityEngine;

public class vip114 : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the HUAWEI panel and zeroes fudongziti.time, the same as vip112.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../HUAWEI").GetComponent<Transform>().gameObject.SetActive (false);
		fudongziti.time = 0;
	}
}
