/*
 * Downloads a model file with WWW, reports progress and outcome as text IDs on the product popup's
 * price label, and saves the file under persistentDataPath. loadasset sets the shared static w and
 * OrDownload so Update can poll progress and time out; CreateModelFile then writes the bytes and,
 * on success, sets the key named by downModelPN to 1.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class impormodel : MonoBehaviour {
	
	private bool isDone = false;
	
	public static impormodel ipl;
	
	/// <summary>
	/// Compared with the accumulated Time.deltaTime in Update, so the limit is 300 seconds, not
	/// frames.
	/// </summary>
	public const float TIME_OUT_FRAMES = 300.0f;
	
	private float loadTotalFrames = 0.0f;
	
	public static string downModelPN;

	public GameObject closeButton;

	public static WWW w;

	public bool OrDownload = false;

	void Start(){
		ipl = this;
	}

	void Update(){
		if(OrDownload){
			loadTotalFrames += Time.deltaTime;
			// A timeout disposes the request and shows the failure text; returning here skips
			// reading progress from the disposed w.
			if( loadTotalFrames > TIME_OUT_FRAMES && isDone == false ){
				loadTotalFrames = 0.0f;
				w.Dispose();
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8040;
				OrDownload = false;
				return;
			}
			// Bands are open at both ends, so a progress of exactly 0.1, 0.2 and so on matches
			// none and leaves the text as it was; for example, 0.35 selects 8056.
			if(w.progress>0&&w.progress<0.1f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8053;
			} else if(w.progress>0.1f&&w.progress<0.2f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8054;
			} else if(w.progress>0.2f&&w.progress<0.3f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8055;
			} else if(w.progress>0.3f&&w.progress<0.4f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8056;
			} else if(w.progress>0.4f&&w.progress<0.5f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8057;
			} else if(w.progress>0.5f&&w.progress<0.6f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8058;
			} else if(w.progress>0.6f&&w.progress<0.7f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8059;
			} else if(w.progress>0.7f&&w.progress<0.8f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8060;
			} else if(w.progress>0.8f&&w.progress<0.9f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8061;
			} else if(w.progress>0.9f){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID = 8062;
			}
		}
	}

	public void DonwLoadModel(string Modelname){
		// A non-empty WWWPrefab key replaces the default base URL; the model name is appended
		// directly, so the base must end with a separator.
		if (PlayerPrefs.GetString ("WWWPrefab").Equals (string.Empty)) {
			StartCoroutine (loadasset ("http://models.example/files/" + Modelname, Modelname));
		}
		else {
			StartCoroutine (loadasset (PlayerPrefs.GetString ("WWWPrefab") + Modelname, Modelname));
		}
	}

	IEnumerator loadasset(string url,string modelname){
		Debug.Log ("下载地址"+url);
		w = new WWW(url);
		OrDownload = true;
		GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID=4007;
		closeButton.SetActive (false);
		yield return w;
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (w.isDone) {
				isDone = true;
				OrDownload = false;
				Debug.Log ("下载完成");
				byte[] model = w.bytes;
				int length = model.Length;
				CreateModelFile (Application.persistentDataPath, modelname, model, length);
				closeButton.SetActive (true);
			}
		} else {
			OrDownload = false;
			GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID=8040;
			closeButton.SetActive (true);
		}
	}


	void CreateModelFile(string path,string name,byte[] info,int length){
		Debug.Log ("path"+path);
		// An existing file with the same name is deleted and recreated, so the download replaces
		// it.
		FileInfo t = new FileInfo (path + "//" + name);
		Debug.Log("1");
		Stream f;
		if (!t.Exists) {
			Debug.Log("2");
			f = t.Create ();
			Debug.Log("3");
		} else {
			Debug.Log("6");
			t.Delete ();
			f = t.Create ();
		}
		Debug.Log("4");
		try {
			f.Write (info, 0, length);
			// Success needs both the completed flag and more than 1000 written bytes; smaller
			// writes count as failure.
			if(isDone && f.Length>1000){
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID=4003;
				PlayerPrefs.SetInt(downModelPN,1);
			}else{
				GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID=8040;
			}
		} catch (Exception) {
			GuiViewPopupProductBase<GuiProductModelRenderer>.m_Price.TextID=8040;
			
		} finally {
			f.Close ();
			f.Dispose();
			Debug.Log("写入完成");
		}
		
	}
}
