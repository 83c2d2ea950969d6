using UnityEngine;

public class taozhuang6 : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Clicking this object hides its direct parent, so it only works when placed on a child of the
	/// panel.
	/// </summary>
	void OnMouseUp (){
		
		transform.parent.GetComponent<Transform>().gameObject.SetActive(false);
	}
}
