/*
 * Hides its object at start when monzoTutorial is 1, once TPQD reaches 3, or 3 seconds after show
 * is set.
 */
using UnityEngine;

public class twomxiaoshi1 : MonoBehaviour 
	
{
	public static bool show = false;
	public static float time = 3.0f;
	void Start ()
	{
		if( PlayerPrefs.GetInt( "monzoTutorial" ) == 1 ) {
			transform.GetComponent<Transform>().gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if(show) {
			
			// Subtracts frame time each frame; reaching zero hides the object, then show is
			// cleared and the timer reset to 3.
			if( (time -= Time.deltaTime) <= 0.0f ) {
				
				transform.GetComponent<Transform>().gameObject.SetActive(false);
				show = false;
				time = 3.0f;
			}
		}
		
		if(PlayerPrefs.GetInt("TPQD")>= 3){
			transform.GetComponent<Transform>().gameObject.SetActive(false);
		}
		
	}
}
