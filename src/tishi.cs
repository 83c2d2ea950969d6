/*
 * Shows and hides the tishi child prompt. tishi1 passes packename to BuyBordererc, sets label 8029
 * for "effect" or 8030 otherwise, and then shows the prompt. tishi2 hides it.
 */
using UnityEngine;

public class tishi : MonoBehaviour {
	public static tishi ti;
	// Use this for initialization
	void Start () 
	{
		ti = this;
	
	}
	// Update is called once per frame
	void Update () 
	{
	}
	public void tishi1(string s,string packename)
	{
		BuyBordererc.packename = packename;
		// Any other string gets 8030, and a null s throws here.
		if( s.Equals( "effect" )){
			this.transform.FindChild("tishi/Label").GetComponent<GuiText>().TextID=8029;
		}
		else{
			this.transform.FindChild("tishi/Label").GetComponent<GuiText>().TextID=8030;
		}
		this.transform.FindChild("tishi").GetComponent<Transform>().gameObject.SetActive(true);
	}
	public void tishi2()
	{
		this.transform.FindChild("tishi").GetComponent<Transform>().gameObject.SetActive(false);
	}
}
