/*
 * Hides its object at start when monzoTutorial is 1, once TPQD reaches 5, or 3 seconds after show
 * is set.
 */
using UnityEngine;

public class twomxiaoshi : MonoBehaviour 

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

			// show and time are static and so shared by every instance. The countdown resets to 3
			// after it fires.
			if( (time -= Time.deltaTime) <= 0.0f ) {

				transform.GetComponent<Transform>().gameObject.SetActive(false);
				show = false;
				time = 3.0f;
			}
		}

		if(PlayerPrefs.GetInt("TPQD")>= 5){
			transform.GetComponent<Transform>().gameObject.SetActive(false);
		}

	}
}
