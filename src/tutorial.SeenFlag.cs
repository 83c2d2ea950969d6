using UnityEngine;

public class tutorial : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () {
		
		// The twomxiaoshi hints read this flag in Start and hide themselves once it is 1.
		PlayerPrefs.SetInt("monzoTutorial", 1);
	}
	
	// Update is called once per frame
	void Update () {

	}
}
