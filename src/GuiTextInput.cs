/*
 * A button that edits text through the platform touchscreen keyboard, opened by a touch release or
 * the Return key. Every assignment goes through VerifyText, which checks length and the input
 * type's format, records LastError and may keep the previous text; SetText then stores the result
 * and renders it masked, plain or as a faded placeholder, raising TextChanged on a real change. A
 * coroutine polls the open keyboard each frame and feeds its text through the same check until the
 * keyboard closes, the input hides, or another input becomes the static active one.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Gui/Widget/GuiTextInput")]
public class GuiTextInput : GuiButton
{
	public delegate void KeyboardOpenedDelegate(GuiTextInput input, Rect rect);
	public delegate void KeyboardCloasedDelegate(GuiTextInput input);

	public const int MAX_LENGTH = 512;
	private const float CARET_BLINK_RATE = 0.33f;

	[SerializeField] private E_GuiTextInputType m_InputType = E_GuiTextInputType.Normal;
	/// <summary>
	/// A length of 0 means no limit; VerifyText caps text only when this is positive.
	/// </summary>
	[SerializeField, Range(0, MAX_LENGTH)] private int m_MaxLength = 0;
	[SerializeField, Range(0.0f, 1.0f)] private float m_PlaceholderAlpha = 0.25f;
	[SerializeField, LocalizedTextID] private int m_PlaceholderID = 0;

	private string m_Text;
	private bool m_UseAsterisks;

	/// <summary>
	/// Shared by all instances, so opening a keyboard on one input ends the polling loop of any
	/// other.
	/// </summary>
	private static GuiTextInput m_ActiveTextInput;
	private TouchScreenKeyboard m_TouchscreenKeyboard;

	public Action<GuiTextInput> TextChanged;
	public KeyboardOpenedDelegate OnScreenKeyboardOpened;
	public KeyboardCloasedDelegate OnScreenKeyboardClosed;

	public string Text
	{
		get { return m_Text; }
		set { SetText(VerifyText(value)); }
	}

	public Color Color
	{
		get { return GetLabel(LABEL).Color; }
		set { GetLabel(LABEL).Color = value; }
	}

	public E_GuiTextInputType InputType
	{
		get { return m_InputType; }

		set
		{
			m_InputType = value;
			SetText(m_Text);
		}
	}

	public int MaxLength
	{
		get { return m_MaxLength; }
		set { m_MaxLength = Mathf.Clamp(value, 0, GuiTextInput.MAX_LENGTH); }
	}

	public bool UseAsterisks
	{
		get { return m_UseAsterisks; }

		set
		{
			m_UseAsterisks = value;
			SetText(m_Text);
		}
	}

	public E_CredentialsFormatError LastError
	{
		get;
		private set;
	}

	protected override void OnHandleEvent()
	{
		base.OnHandleEvent();

		if (GuiEvent.Current.EventType == GuiEvent.Type.TouchEnd)
		{
			ShowOnScreenKeyboard();
			GuiEvent.Current.Used = true;
		}

		if (GuiEvent.Current.EventType == GuiEvent.Type.KeyDown)
		{
			var keyEvent = (KeyEvent)GuiEvent.Current.InputEvent;

			if(keyEvent.Code == E_KeyCode.Return)
			{
				ShowOnScreenKeyboard();
				GuiEvent.Current.Used = true;
			}
		}
	}

	internal override bool CanMoveFocus_Internal(E_GuiFocusDirection dir)
	{
		return true;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();
		// Runs the stored text through validation and rendering so the label or placeholder shows
		// from the start.
		Text = m_Text;
	}

	protected override void OnHidden()
	{
		if(m_TouchscreenKeyboard != null)
		{
			m_TouchscreenKeyboard.active = false;
			m_TouchscreenKeyboard = null;
		}

		if(m_ActiveTextInput == this)
		{
			m_ActiveTextInput = null;
		}

		base.OnHidden();
	}

	private string VerifyText(string text)
	{
		if (string.IsNullOrEmpty(text) == false &&
			text.Length > m_MaxLength && m_MaxLength > 0)
		{
			// Over-length text is refused: the previous text stays and LastError is left as it
			// was, e.g. 11 characters against a limit of 10.
			return m_Text;
		}

		LastError = E_CredentialsFormatError.Valid;

		switch(m_InputType)
		{
		case E_GuiTextInputType.Username:
			LastError = UserUtility.HasUsernameValidFormat(text, E_UserAcctKind.Normal);
			break;

		case E_GuiTextInputType.Password:
			LastError = UserUtility.HasPasswordValidFormat(text);
			break;

		case E_GuiTextInputType.Numeric:
			LastError = ValidateNumber(text);
			break;

		case E_GuiTextInputType.Email:
			LastError = ValidateEmail(text);
			// Email text is kept even when the format check fails; only LastError reports the
			// problem.
			return text;
		}

		switch (LastError)
		{
		// Only these two errors keep the previous text; others such as TooShort still accept the
		// new text.
		case E_CredentialsFormatError.TooLong : 
			return m_Text;

		case E_CredentialsFormatError.InvalidCharacters:

			return m_Text;

		default: 
			return text;
		}
	}

	private E_CredentialsFormatError ValidateNumber(string text)
	{

		if(string.IsNullOrEmpty(text))
		{
			return E_CredentialsFormatError.Valid;
		}

		try
		{
			// Any parse failure counts as invalid characters, e.g. 12.5 passes and 12a fails;
			// parsing follows the current culture.
			Convert.ToDouble(text);
			return E_CredentialsFormatError.Valid;
		}
		catch
		{
			return E_CredentialsFormatError.InvalidCharacters;
		}
	}

	private E_CredentialsFormatError ValidateEmail(string text)
	{
		if(string.IsNullOrEmpty(text))
		{
			return E_CredentialsFormatError.TooShort;
		}

		if(System.Text.RegularExpressions.Regex.Match(text, "^([0-9a-zA-Z]([\\+\\-_\\.][0-9a-zA-Z]+)*)+@(([0-9a-zA-Z][-\\w]*[0-9a-zA-Z]*\\.)+[a-zA-Z0-9]{2,17})$").Success)
		{
			return E_CredentialsFormatError.Valid;
		}

		return E_CredentialsFormatError.InvalidCharacters;
	}

	private void SetText(string value)
	{
		// Null becomes empty, and changed is taken before the assignment so TextChanged fires only
		// when the stored text really differs.
		value = value ?? string.Empty;

		bool changed = m_Text != value;
		m_Text = value;

		if (!string.IsNullOrEmpty(m_Text))
		{
			// Asterisks override the input type; Password masks even without them, one star per
			// character.
			if(UseAsterisks == true)
			{
				SetText(LABEL, new string('*', m_Text.Length));
			}
			else
			{
				switch(m_InputType)
				{
				case E_GuiTextInputType.Normal:
					SetText(LABEL, m_Text);
					break;
				
				case E_GuiTextInputType.AlphaNumeric:
					SetText(LABEL, m_Text);
					break;
				
				case E_GuiTextInputType.Numeric:
					SetText(LABEL, m_Text);
					break;

				case E_GuiTextInputType.Password:
					SetText(LABEL, new string('*', m_Text.Length));
					break;

				case E_GuiTextInputType.Email:
					SetText(LABEL, m_Text);
					break;

				case E_GuiTextInputType.Username:
					SetText(LABEL, m_Text);
					break;
				}
			}

			// Restores full opacity after a faded placeholder.
			GetLabel(LABEL).FadeAlpha = 1.0f;
		}
		else if (m_PlaceholderID != 0)
		{
			// Empty text shows the localized placeholder at reduced alpha.
			SetTextID(LABEL, m_PlaceholderID);
			GetLabel(LABEL).FadeAlpha = m_PlaceholderAlpha;
		}
		else
		{
			SetText(LABEL, string.Empty);
		}

		if(changed && TextChanged != null)
		{
			TextChanged(this);
		}
	}

	public void ShowOnScreenKeyboard()
	{
		// Claiming the static slot ends any other input's polling loop at its next frame.
		m_ActiveTextInput = this;
		
		TouchScreenKeyboardType keyboardType;

		switch(m_InputType)
		{
		case E_GuiTextInputType.Email:
			keyboardType = TouchScreenKeyboardType.EmailAddress;
			break;

		case E_GuiTextInputType.Numeric:
			keyboardType = TouchScreenKeyboardType.NumberPad;
			break;

		case E_GuiTextInputType.Username:
			keyboardType = TouchScreenKeyboardType.ASCIICapable;
			break;

		default:
			keyboardType = TouchScreenKeyboardType.Default;
			break;
		}

		var keyboard = TouchScreenKeyboard.Open
		(
			m_Text,
			keyboardType, // keyboard type
			false, // autocorrect
			false, // multiline
			m_InputType == E_GuiTextInputType.Password, // secure
			false, // alert
			(m_PlaceholderID == 0 ? string.Empty : TextDatabase.Localize[m_PlaceholderID]) // default text
		);

		// Started by name so HideOnScreenKeyboard can stop it with StopCoroutine.
		StartCoroutine("ProcessOnscreenKeyboardInput", keyboard);
	}

	public void HideOnScreenKeyboard()
	{
		StopCoroutine("ProcessOnscreenKeyboardInput");

		if(m_TouchscreenKeyboard != null)
		{
			m_TouchscreenKeyboard.active = false;
		}

		if(m_ActiveTextInput == this)
		{
			m_ActiveTextInput = null;
		}

		if(OnScreenKeyboardClosed != null)
		{
			OnScreenKeyboardClosed(this);
		}
	}

	private IEnumerator ProcessOnscreenKeyboardInput(TouchScreenKeyboard keyboard)
	{
		// Kept so OnHidden and HideOnScreenKeyboard can deactivate it.
		m_TouchscreenKeyboard = keyboard;

		while(keyboard != null &&
			keyboard.done == false &&
			m_ActiveTextInput == this &&
			keyboard.active == true)
		{
			if (keyboard.text != m_Text)
			{
				string verifiedText;

				if(m_InputType != E_GuiTextInputType.Username)
				{
					verifiedText = VerifyText(keyboard.text);
				}
				else
				{
					// Usernames are lowercased before the check.
					verifiedText = VerifyText(keyboard.text.ToLower());
				}

				// When the check changed the text, it is written back to the keyboard instead of
				// stored, and the next frame stores the corrected text once it matches; typing Bob
				// writes bob back, then stores bob, while rejected text just reverts to m_Text.
				if (verifiedText != keyboard.text)
				{
					keyboard.text = verifiedText;
				}
				else
				{
					SetText(verifiedText);
				}
			}

			// Polls once per frame.
			yield return new WaitForEndOfFrame();
		}

		if(m_ActiveTextInput == this)
		{
			m_ActiveTextInput = null;
		}

		// Reached only when the loop ends on its own; a stop from HideOnScreenKeyboard skips this,
		// so that method raises the closed callback itself.
		if(OnScreenKeyboardClosed != null)
		{
			OnScreenKeyboardClosed(this);
		}
	}
}
