/*
 * Switches a button and its Price child between two looks. closeTGprice disables the button,
 * whites out the label and sets text id 8038, and the Escape key re-enables it with black text.
 */
using UnityEngine;

public class taozhuangannv : MonoBehaviour {
	/// <summary>
	/// Set to the last instance whose Start ran, and null before that.
	/// </summary>
	public static taozhuangannv tzgn;
	// Use this for initialization
	void Start () {
	
		tzgn = this;
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			this.transform.GetComponent<GuiButton>().IsEnabled = true;
			this.transform.FindChild ("Price").GetComponent<GuiText>().Color = Color.black;
		}
	}
	public void closeTGprice()
	{
		this.transform.FindChild ("Price").GetComponent<GuiText>().Color = Color.white;
		this.transform.FindChild ("Price").GetComponent<GuiText>().TextID = 8038;
		this.transform.GetComponent<GuiButton>().IsEnabled = false;
	}
	

}
