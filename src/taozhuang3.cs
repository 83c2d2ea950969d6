/*
 * Previews a sticker set and offers it for purchase, like taozhuang1 does for paints. Each frame
 * the static packname picks one of nineteen materials for show's GuiImage. The static jiazhi picks
 * both the Label text ID and the category name used when buying.
 */
using UnityEngine;

public class taozhuang3 : MonoBehaviour {
	public GameObject show;
	public Material sticker1;
	public Material sticker2;
	public Material sticker3;
	public Material sticker4;
	public Material sticker5;
	public Material sticker6;
	public Material sticker7;
	public Material sticker8;
	public Material sticker9;
	public Material sticker10;
	public Material sticker11;
	public Material sticker12;
	public Material sticker13;
	public Material sticker14;
	public Material sticker15;
	public Material sticker16;
	public Material sticker17;
	public Material sticker18;
	public Material sticker19;
	
	public static string packname;
	/// <summary>
	/// Only 1 and 2 have an effect; with any other value, including the initial 0, the label is
	/// left alone and a click only logs.
	/// </summary>
	public static int jiazhi=0;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The label is looked up by name and reassigned every frame, so a change to jiazhi shows
		// on the next frame.
		if (jiazhi == 1) {
			transform.FindChild ("Label").GetComponent<GuiText>().TextID=8015;
		}
		if (jiazhi == 2) {
			transform.FindChild ("Label").GetComponent<GuiText>().TextID=8091;
		}
		// Slot numbers do not follow key order, e.g. stickerSet_Wehrmacht01 uses sticker1 and
		// stickerSet_Dinosaurs01 uses sticker11; unmatched or null names leave the current
		// material.
		switch (packname) {
		case "stickerSet_Dinosaurs01":
			VhangeSticker(sticker11);
			break;
		case "stickerSet_Letters":
			VhangeSticker(sticker3);
			break;
		case "stickerSet_Numbers":
			VhangeSticker(sticker4);
			break;
		case "stickerSet_Bikers01":
			VhangeSticker(sticker15);
			break;
		case "stickerSet_Camouflage01":
			VhangeSticker(sticker9);
			break;
		case "stickerSet_Damage01":
			VhangeSticker(sticker7);
			break;
		case "stickerSet_DirtAndRust01":
			VhangeSticker(sticker8);
			break;
		case "stickerSet_ExtendedShapes01":
			VhangeSticker(sticker16);
			break;
		case "stickerSet_ForgedDetails01":
			VhangeSticker(sticker18);
			break;
		case "stickerSet_Gradients01":
			VhangeSticker(sticker10);
			break;
		case "stickerSet_Luftwaffe01":
			VhangeSticker(sticker2);
			break;
		case "stickerSet_Luftwaffe_Hartmann":
			VhangeSticker(sticker19);
			break;
		case "stickerSet_Ornaments01":
			VhangeSticker(sticker17);
			break;
		case "stickerSet_RAF01":
			VhangeSticker(sticker6);
			break;
		case "stickerSet_Racing01":
			VhangeSticker(sticker5);
			break;
		case "stickerSet_Racing02":
			VhangeSticker(sticker13);
			break;
		case "stickerSet_Racing03":
			VhangeSticker(sticker14);
			break;
		case "stickerSet_Wehrmacht01":
			VhangeSticker(sticker1);
			break;
		case "stickerSet_Wehrmacht02":
			VhangeSticker(sticker12);
			break;
		default:
			Debug.Log("什么东西都没有");
			break;
		}
	}

	/// <summary>
	/// packname is passed as the first and third arguments and jiazhi selects the category string;
	/// any other jiazhi value sends no request.
	/// </summary>
	void OnMouseUp(){
		Debug.Log ("购买该贴纸"+packname);
		if (jiazhi == 1) {
			Plugin_Miririo.Instance.Buy (packname, null, packname, "精美贴纸", true);
		}else if (jiazhi == 2) {
			Plugin_Miririo.Instance.Buy (packname, null, packname, "豪华贴纸", true);
		}
	}
	void VhangeSticker(Material name){
		show.GetComponent<GuiImage> ().Material = name;
	}
}
