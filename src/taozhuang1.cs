/*
 * Previews a paint set by copying the material chosen by the static packname onto show's GuiImage
 * every frame. On mouse release it asks Plugin_Miririo to buy that set.
 */
using UnityEngine;

public class taozhuang1 : MonoBehaviour {
	public GameObject show;
	public Material color1;
	public Material color2;
	public Material color3;
	public Material color4;
	public Material color5;
	public Material color6;
	public Material color7;

	public static string packname;//这个是传过来的和Switch对应找出来 显示的是什么颜色

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The slots are not in key order, e.g. paintSet_GermanAircraft uses color2; a null or
		// unlisted packname falls to default and leaves the material unchanged.
		switch (packname) {
		case "paintSet_BritishAircraft":
			ChangePain(color3);
			break;
		case "paintSet_GermanAircraft":
			ChangePain(color2);
			break;
		case "paintSet_GermanArmor":
			ChangePain(color1);
			break;
		case "paintSet_Medieval":
			ChangePain(color5);
			break;
		case "paintSet_ModernCars":
			ChangePain(color4);
			break;
		case "paintSet_Nature":
			ChangePain(color6);
			break;
		case "paintSet_TraditionalOil":
			ChangePain(color7);
			break;
		default:
			Debug.Log("什么东西都没有");
			break;
		}
	}
	//点击颜料 发出谈购买的消息 传参
	//packname是颜料名
	void OnMouseUp(){
		Debug.Log ("购买该颜料"+packname);
		Plugin_Miririo.Instance.Buy (packname, null, packname, "颜料", true);
	}

	void ChangePain(Material name){
		Debug.Log (name);
		show.GetComponent<GuiImage> ().Material = name;
	}
}
