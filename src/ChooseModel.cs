/*
 * Draws a column-wise menu of model buttons above a base rectangle near the bottom-right corner,
 * and lets the user switch the active model or start a model's download. Start waits two frames,
 * then places the base rectangle from the shared button sizes and fetches the model list. Show,
 * Toggle and the delayed coroutine only set a flag that ShowModelMenu checks each time it runs.
 * InitGUI must create the button style before ShowModelMenu uses it. SetMenuBaseRect lets another
 * caller move the menu and widens it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ChooseModel : MonoBehaviour
{
	private List<ProductBase> Models;
	private bool MenuShown = false;
	
	private Rect menuBaseRect;
	
	private GUIStyle btnStyle;
	
	public bool isShown
	{
		get
		{
			return MenuShown;
		}
	}
	
	private float btnWidth
	{
		get { return GameGui.btnWidth; }
	}

	private float btnHeightSmall
	{
		get { return GameGui.ToDpi(30); }
	}
	
	private float btnHeight
	{
		get { return GameGui.btnHeight; }
	}
	
	private float btnSpacingV
	{
		get { return GameGui.btnSpacingV; }
	}
	
	private float btnSpacingH
	{
		get { return GameGui.btnSpacingH; }
	}
	
	
	// Use this for initialization
	void Awake()
	{
	}
	
	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// The right edge sits one horizontal spacing in from the screen edge, and the top sits two
		// button heights plus one vertical spacing above the bottom; at a dpi ratio of 1 on a
		// 480x320 screen this gives x = 480 - 10 - 128 = 342 and y = 320 - 140 - 5 = 175.
		menuBaseRect = new Rect(Screen.width - btnSpacingH - btnWidth, Screen.height - btnHeight * 2f - btnSpacingV * 1f, btnWidth, btnHeight);
		
		Models = TelrotroUtils.GetAvailableModels(transform.root);
	}

	// Chooste models: my Public interface
	public void Toggle()
	{
		Show(!isShown);
	}
	
	public void Show(bool show)
	{
		MenuShown = show;
	}
	
	public void DelayedShow(bool show, float delay)
	{
		StartCoroutine(_DelayedShow(show, delay));
	}
	
	// Chooste models: my Private interface
	// Doesn't wait for the model to be loaded
	// Anyway it works because the model buttons update there state or remove them before anyone can make a mistake
	private IEnumerator _DelayedShow(bool show, float delay)
	{
		yield return new WaitForSeconds(delay);
		Show(show);
	}

	public void SetMenuBaseRect(Rect rect) {
		menuBaseRect = rect;
		// A width of 128 becomes 256; this width is both each button's width and the step between
		// columns in ShowModelMenu.
		menuBaseRect.width *= 2f;
	}

	private void InitGUI()
	{
		if(btnStyle == null)
		{
			btnStyle = new GUIStyle(GUI.skin.button);
			// Adding 0.5 before the int cast rounds to the nearest size; at a dpi ratio of 1.5 the
			// size is 16.5 + 0.5 = 17.
			btnStyle.fontSize = (int)(GameGui.ToDpi(11f) + 0.5f);
		}
	}
	
	private void ShowModelMenu()
	{
		if(!MenuShown)
		{
			return;
		}

		for (int i = 0; i < Models.Count; i++)
		{
			// Destroyed or null entries are skipped but keep their index, so they leave an empty
			// slot in the layout.
			if (!Models[i])
			{
				continue;
			}

			string caption = string.Empty;
			Model model = null;
			ProductDlc Product = null;
			
			switch (TelrotroUtils.GetModelNature(Models[i])) {
				case E_ModelNature.CookedIn:
					model = Models[i] as Model;
					caption = model.RootObject.name;
					// The active model is always drawn yellow, overriding the normal colour.
					btnStyle.normal.textColor = model == Game.Instance.Model ? Color.yellow : Color.white;
					btnStyle.hover.textColor = model == Game.Instance.Model ? Color.yellow : Color.white;
					break;
				case E_ModelNature.Downloadable: {
					Product = Models[i] as ProductDlc;
					
					model = Product.model;
					caption = model != null ? model.RootObject.name : Product.name;
					
					if(Product.dlcPackage.isLoadInProgress) {
						caption += " (" + Product.dlcPackage.progress.ToString("F2") + ")";
					}
					
					// Text colour shows download state: ready is green, cached but not loaded is
					// dim green, and anything else is dark blue.
					Color btnColor = Product.dlcPackage.isReady ? Color.green : (Product.dlcPackage.isCached ? Color.green * 0.5f : Color.blue * 0.7f);
					btnStyle.normal.textColor = model == Game.Instance.Model ? Color.yellow : btnColor;
					btnStyle.hover.textColor = model == Game.Instance.Model ? Color.yellow : Color.white;
				} break;
				// An entry of any other nature ends this whole drawing pass, so entries after it
				// are not drawn this time.
				default:
					return;
			}

			// This is the number of rows that fit above the base rectangle, capped at the model
			// count; with y = 175 and a small button height of 30 it is 5.
			int maxButtonsInARow = Mathf.Min((int)(menuBaseRect.y / btnHeightSmall), Models.Count);
			// Integer division picks the column; each further column moves one button width to the
			// left, so with 5 rows, index 5 starts the second column.
			float btnX = menuBaseRect.x - i / maxButtonsInARow * menuBaseRect.width;
			// Rows fill from the top down and end just above the base rectangle: with 5 rows,
			// index 0 sits at y - 150 and index 4 at y - 30.
			float btnY = menuBaseRect.y - (maxButtonsInARow - i % maxButtonsInARow) * btnHeightSmall;

			if(GUI.Button(new Rect(btnX, btnY, menuBaseRect.width, btnHeightSmall), caption, btnStyle))
			{
				// A null model means the downloadable product is not loaded yet, so a click starts
				// the download instead of switching models.
				if (model)
				{
					Game.Instance.SetActiveModel(model);
					// we want to close the menu after style change this frame 
					DelayedShow(false, 0.2f);
				}
				else
				{
					// nothing to do here, wait for the download and then try again
					if(!Product.dlcPackage.isLoadInProgress)
					{
						// Download is started only when no load is running, so repeated clicks
						// during a download do nothing.
						Product.Download();
					}
				}
			}
		}
	}
}
