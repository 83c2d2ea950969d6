using UnityEngine;

public class sharejiangli : MonoBehaviour {

	public GameObject about;
	// Use this for initialization
	void Start () {
		// At 5, the reward label shows once and the value moves to 6. From then on the panel is
		// hidden at start.
		if (PlayerPrefs.GetInt ("ShareJL") == 5) {
			about.transform.FindChild ("Label").GetComponent<GuiText>().TextID=8089;
			PlayerPrefs.SetInt ("ShareJL", 6);
		} else if (PlayerPrefs.GetInt ("ShareJL") == 6) {
			about.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
