using UnityEngine;

public class fudongziti : MonoBehaviour {
	int x = -265;
	bool xxxx = true;
	public static float time =3f;
	
	bool sss=false;
	
	public static fudongziti f;
	
	// Use this for initialization
	void Start () {
		f=this;
	}
	
	// Update is called once per frame
	void Update () {
		if((time-=Time.deltaTime)>=0&&sss){
			if(PlayerPrefs.GetInt("gongxigongxi")==1){
				transform.GetComponent<GuiText>().TextID = 8130;
			}else
			{
				transform.GetComponent<GuiText>().TextID = 8128;
			}
			transform.GetComponent<GuiTransform> ().LocalPositionXY = new Vector3 (xxx (), 210);
			PlayerPrefs.SetInt ("fudongqiandao", 1);
		}else {
			transform.GetComponent<GuiText>().Text = string.Empty;
			sss=false;
			PlayerPrefs.SetInt("gongxigongxi",0);
			PlayerPrefs.SetInt("fudongqiandao",0);
		}
	}
	
	public void fudong(){
		sss = true;
		time=3f;
	}
	
	float xxx(){
		if (x >= -265 && xxxx) {
			x++;
			if(x>=-233){
				xxxx=false;
			}
		}
		if (x <= -233 && xxxx==false) {
			x--;
			if(x<=-265){
				xxxx = true;
			}
		}
		return x;
	}
}
