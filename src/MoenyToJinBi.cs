/*
 * Opens the sibling BuyJinBiView object when this object is clicked and closes it while Escape is
 * held. Start stores the instance in the static mtjb so other code can call closeJinBiBuyView.
 */
using UnityEngine;

public class MoenyToJinBi : MonoBehaviour 
{
	public static MoenyToJinBi mtjb;
	void Start () 
	{
		mtjb = this;
	}
	void Update () 
	{
		if (Input.GetKey(KeyCode.Escape)) 
		{
			closeJinBiBuyView();
		}
	}
	void OnMouseDown()
	{
		transform.Find ("../BuyJinBiView").GetComponent<Transform> ().gameObject.SetActive (true);
	}

	public void closeJinBiBuyView ()
	{
		transform.Find ("../BuyJinBiView").GetComponent<Transform> ().gameObject.SetActive (false);
	}

}
