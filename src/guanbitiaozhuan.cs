/*
 * Once the static two-second timer runs out or the tiaozhanguanbi key is 1, which a click sets,
 * starts one transition that fades, resets the model, opens the box view and loads the hub scene.
 * s limits this to one start, and button_hub is active only on that frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class guanbitiaozhuan : MonoBehaviour {
	public static float time = 2;
	public bool s = false;

	public GameObject button_hub;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		time -= Time.deltaTime;
		if (PlayerPrefs.GetInt ("tiaozhanguanbi") == 1 || time < 0) {
			if(!s){
				button_hub.SetActive (true);
				Coroutines.Start (this._DisassembleModel1(),false);
				s=true;
				return;
			}
		}
		button_hub.SetActive(false);
	}

	void OnMouseDown(){
		PlayerPrefs.SetInt ("tiaozhanguanbi", 1);
	}
	private IEnumerator _DisassembleModel1()
	{
		yield return GuiFader.FadeIn(0.25f);
		var game = Game.Instance;
		yield return game.ResetModel();
		game.OpenBoxView();
		yield return null;
		GuiFader.FadeOut(0.25f);
		// open launcher scene
		Game.Instance.LoadScene("hub");
	}
}
