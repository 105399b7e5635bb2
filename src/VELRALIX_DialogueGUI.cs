/*
 * In Start, wires each choice button to write its list index into ClickedButton, then hides the
 * canvas. Show and Hide switch the canvas and, through IsOpen,
 * VELRALIX_GameState.DIALOG_CHOICE_GUI_OPEN in the same step. This class only writes ClickedButton
 * and never resets it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;

/// <summary>
/// The choice buttons of a conversation. A click stores the button's index in ClickedButton,
/// where VELRALIX_Dialogue picks it up.
/// </summary>
public class VELRALIX_DialogueGUI : BetterBehaviour
{
	[Comment("Canvas holding the choice buttons", true)]
	public Canvas canvas;
	[Comment("One entry per choice button; at least as many as the most choices a node has", true)]
	public List<ChoiceButton> Buttons;
	/// <summary>
	/// -1 means no click; a later click overwrites any index not yet read.
	/// </summary>
	[Show]
	public int ClickedButton = -1;

	[System.Serializable]
	public class ChoiceButton
	{
		public Button button;
		public Text buttonText;
		public VELRALIX_DialogueIO.Node node;

		public void ShowButton() { button.gameObject.SetActive(true); }
		public void HideButton() { button.gameObject.SetActive(false); }
	}

	private static VELRALIX_DialogueGUI _ii = null;
	// Singleton
	public static VELRALIX_DialogueGUI ii
	{
		get
		{
			if (_ii == null)
			{
				_ii = (VELRALIX_DialogueGUI)GameObject.FindObjectOfType(typeof(VELRALIX_DialogueGUI));
			}
			return _ii;
		}
	}

	bool isOpen;
	// VELRALIX_GameState.DIALOG_CHOICE_GUI_OPEN follows this.
	public bool IsOpen
	{
		get { return isOpen; }
		private set { isOpen = value; VELRALIX_GameState.ii.DIALOG_CHOICE_GUI_OPEN = value; }
	}

	void Start()
	{
		for (int i = 0; i < Buttons.Count; i++)
		{
			// A fresh copy for each pass, so each delegate keeps its own index. Capturing i itself
			// would give every button Buttons.Count, which is 3 with three buttons.
			int index = i;
			Buttons[i].button.onClick.AddListener(delegate { ClickedButton = index; });
		}
		Hide();
	}

	public void Show()
	{
		canvas.enabled = true;
		IsOpen = true;
	}

	public void Hide()
	{
		canvas.enabled = false;
		IsOpen = false;
	}
}
