/*
 * Shows a floating label for three seconds after fudong is called, sliding it sideways each frame
 * and flagging the display in PlayerPrefs. Callers reach the instance through the static f, and
 * setting the static time to 0, as closeQD does, ends the display early.
 */
using UnityEngine;

public class fudongziti : MonoBehaviour {
	int x = -265;
	bool movingRight = true;
	public static float time =3f;
	
	bool showing=false;
	
	public static fudongziti f;
	
	// Use this for initialization
	void Start () {
		f=this;
	}
	
	// Update is called once per frame
	void Update () {
		if((time-=Time.deltaTime)>=0&&showing){
			if(PlayerPrefs.GetInt("gongxigongxi")==1){
				transform.GetComponent<GuiText>().TextID = 8130;
			}else
			{
				transform.GetComponent<GuiText>().TextID = 8128;
			}
			transform.GetComponent<GuiTransform> ().LocalPositionXY = new Vector3 (NextX (), 210);
			PlayerPrefs.SetInt ("fudongqiandao", 1);
		}else {
			transform.GetComponent<GuiText>().Text = string.Empty;
			showing=false;
			PlayerPrefs.SetInt("gongxigongxi",0);
			PlayerPrefs.SetInt("fudongqiandao",0);
		}
	}
	
	public void fudong(){
		showing = true;
		time=3f;
	}
	
	/// <summary>
	/// Bounces x between -265 and -233. Reaching -233 flips the direction and the second block then
	/// steps back in the same call, so -234 is returned.
	/// </summary>
	float NextX(){
		if (x >= -265 && movingRight) {
			x++;
			if(x>=-233){
				movingRight=false;
			}
		}
		if (x <= -233 && movingRight==false) {
			x--;
			if(x<=-265){
				movingRight = true;
			}
		}
		return x;
	}
}
