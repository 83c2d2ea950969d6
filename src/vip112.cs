using UnityEngine;

public class vip112 : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Also zeroes fudongziti.time after hiding VIPQD.
	/// </summary>
	void OnMouseDown (){
		
		transform.Find ("../../VIPQD").GetComponent<Transform>().gameObject.SetActive (false);
		fudongziti.time = 0;
	}
}
