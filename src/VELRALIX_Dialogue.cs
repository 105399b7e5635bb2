/*
 * Plays a branching dialogue loaded from a JSON text asset, driving actors, cutscene events and
 * the choice GUI. Begin enables the cutscene camera and runs IBegin, which walks nodes from
 * startNodeID until one marked as ending. Set nodes adjust a customer score, Text and Choice nodes
 * are spoken through ITextNode, and cutscene-tagged Empty nodes run their text as game events. Any
 * node with choices opens the GUI through IChoiceNode, whose click replaces the active node.
 * Afterward the last score decides between spawning a new customer and counting a failed sale, and
 * End releases the camera and clears DIALOG.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using VELRALIX;
using VELRALIX.Cutscenes;
using System;
using Vexe.Runtime.Types;

public class VELRALIX_Dialogue : BetterBehaviour
{
	[Comment("Drag JSON Dialog File here", true)]
	public TextAsset DialogueText;
	[Comment("Put the start node ID here. This will be the first node played on the conversation. \n It can be updated dynamically.", true)]
	public string startNodeID;
	[Comment("If true, it will reverse the buttons drawing order", true)]
	public bool reverseOrder;

	VELRALIX_DialogueIO dialog;
	IEnumerable<VELRALIX_DialogueIO.Node> dialogNodes;
	/// <summary>
	/// When set, the next spoken line gets the close-up pan tag prepended; it is set at start and
	/// after each dialogue, and cleared once used.
	/// </summary>
	public bool first;


	void Start()
	{
		first = true;
		LoadDialogResource(DialogueText);
	}

	public void Begin()
	{

		CutsceneCamera.ii.Enable(this);
		StartCoroutine(IBegin());
	}
	public void End()
	{
		CutsceneCamera.ii.AlignWithMainCamera();
		CutsceneCamera.ii.Disable(this);
		VELRALIX_GameState.ii.DIALOG = false;
	}
	/// <summary>
	/// A new loader is created even with no asset, so dialog is never null afterward, though
	/// dialogNodes then stays unset.
	/// </summary>
	public void LoadDialogResource(TextAsset dialogueText)
	{
		dialog = new VELRALIX_DialogueIO();
		if (dialogueText == null)
		{
			Debug.Log("No dialogue resource file (JSON) loaded, Aborting!");
			return;
		}
		dialogNodes = dialog.Load(dialogueText.text);

	}

	void PrintAllNodes(IEnumerable<VELRALIX_DialogueIO.Node> _dialogNodes)
	{
		if (_dialogNodes == null)
		{
			return;
		}
		foreach (VELRALIX_DialogueIO.Node node in _dialogNodes)
		{
			print(node.name + node.id + node.next);
		}
	}



	public IEnumerator IBegin()
	{
		// Holds the last Set node's value after any doubling; it stays 0 when no Set node is
		// reached, which leads to the new-customer branch below.
		int lastScore = 0;
		// Once any Set node holds 0 or 1 the bonus is off for the rest of the dialogue.
		bool hasbonus = true;
		//start dialog flow at the specified Node ID
		VELRALIX_GameState.ii.DIALOG = true;
		dialog.Begin(dialog.GetById(startNodeID));
		while (dialog.Status != VELRALIX_DialogueIO.DialogStatus.Finished)
		{
			print("Dialog Started");
			if (dialog.ActiveNode.type == VELRALIX_DialogueIO.Node.Type.Set)
			{
				Debug.Log("Set actor points");

				Debug.Log(dialog.ActiveNode.variable + "-->" + dialog.ActiveNode.value);
				int score = int.Parse(dialog.ActiveNode.value);
				if (score == 1 || score == 0)
				{
					hasbonus = false;
				}
				// For example a value of 3 with the bonus still on becomes 6.
				if (hasbonus)
				{
					score *= 2;
				}

				// Only positive scores are written to the spawn, so 0 or a negative value keeps
				// its earlier score.
				if (score > 0)
				{
					VELRALIX_GameState.ii.CurrentCustormerNPCSpawn.score = score;
				}
				lastScore = score;

			}
			// A node that IChoiceNode recorded as LastChoiceNode is not spoken again when the flow
			// returns to it, but its choices are offered again.
			if (dialog.ActiveNode.type == VELRALIX_DialogueIO.Node.Type.Text || dialog.ActiveNode.type == VELRALIX_DialogueIO.Node.Type.Choice)
			{
				//pass choice type to another method

				if (dialog.LastChoiceNode != dialog.ActiveNode)
					yield return StartCoroutine(ITextNode());


				if (dialog.ActiveNode.choices != null && dialog.ActiveNode.choices.Count > 0)
				{
					yield return StartCoroutine(IChoiceNode());
				}

			}
			else if (dialog.ActiveNode.type == VELRALIX_DialogueIO.Node.Type.Empty)
			{

				// The node name is split into separate actions, and each is parsed and awaited in
				// order on the CutsceneController.
				if (dialog.ActiveNode.actor == "Cutscene" || dialog.ActiveNode.actor == "Cinematic")
				{
					string cutsceneText = dialog.ActiveNode.name;
					GameEventParser parser = new GameEventParser();
					var splittedText = Utilities.splitString(cutsceneText); //split string into actions
					for (int j = 0; j < splittedText.Length; j++)
					{

						yield return CutsceneController.ii.StartCoroutine(parser.IParseGameEvent(splittedText[j], false));


					}
					yield return new WaitForSeconds(0.1f);
				}

				if (dialog.ActiveNode.choices != null && dialog.ActiveNode.choices.Count > 0)
				{
					yield return StartCoroutine(IChoiceNode());
				}

			}

			dialog.ActiveNode.visited = true;

			if (dialog.ActiveNode.endNode)
			{
				dialog.Status = VELRALIX_DialogueIO.DialogStatus.Finished;
			}
			else if (dialog.ActiveNode.endAndRestartNode)
			{
				dialog.Status = VELRALIX_DialogueIO.DialogStatus.Finished;
			}
			else
			{
				dialog.NextNode(dialog.ActiveNode);
			}

		}

		//Dialog Fow ended

		if (lastScore >= 0)
		{
			// For example a last score of 4 spawns the next customer, a 1 adds one failed attempt,
			// and negative scores skip both.
			if (lastScore == 0 || lastScore >= 2)
			{
				Debug.Log("new cust");
				yield return StartCoroutine(VELRALIX_GameState.ii.CurrentCustormer.ISay("<PanCloseOn(CloseOff)>"));
				CutsceneCamera.ii.AlignWithMainCamera();
				yield return StartCoroutine(NPC_Spawneer.ii.IExecute());
			}
			if (lastScore == 1)
			{

				yield return StartCoroutine(VELRALIX_GameState.ii.CurrentCustormer.ISay("<PanCloseOn(CloseOff)>"));
				CutsceneCamera.ii.AlignWithMainCamera();
				VELRALIX_GameState.ii.CurrentCustormerNPCSpawn.totalOfFailedSalesTried++;
				first = true;

			}
			// Checked after the increment above, so the angry line comes on the attempt that
			// brings the count to exactly 3.
			if (VELRALIX_GameState.ii.CurrentCustormerNPCSpawn.totalOfFailedSalesTried == 3)
			{
				yield return StartCoroutine(VELRALIX_GameState.ii.CurrentCustormer.ISay("<PanCloseOn(CloseOff)>"));
				CutsceneCamera.ii.AlignWithMainCamera();
				yield return StartCoroutine(VELRALIX_GameState.ii.CurrentCustormer.ISay("[angry]Ok, that's enough for me for today."));

			}
		}
		// This pan-off and alignment run on every path, even when a branch above already issued
		// them.
		yield return StartCoroutine(VELRALIX_GameState.ii.CurrentCustormer.ISay("<PanCloseOn(CloseOff)>"));
		CutsceneCamera.ii.AlignWithMainCamera();
		first = true;
		yield return new WaitForSeconds(0.1f);
		End();

	}

	/// <summary>
	/// Reads flow tags out of a node's name: once sets runOnce, exit and exitAndRestart set
	/// endNode, and each tag is stripped from the shown text. Only the capitalisations listed here
	/// match.
	/// </summary>
	IEnumerator ParseNodeForDialogueFlow(VELRALIX_DialogueIO.Node node)
	{
		string name = node.name;

		if (name.Contains("[once]") || name.Contains("[Once]"))
		{
			node.runOnce = true;
			node.name = node.name.Replace("[once]", string.Empty);
			node.name = node.name.Replace("[Once]", string.Empty);
		}

		if (name.Contains("[exit]") || name.Contains("[Exit]"))
		{
			node.endNode = true;
			node.name = node.name.Replace("[exit]", string.Empty);
			node.name = node.name.Replace("[Exit]", string.Empty);
		}
		else if (name.Contains("[exitAndRestart]"))
		{
			node.name = node.name.Replace("[exitAndRestart]", string.Empty);
			node.endNode = true;
		}

		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator ITextNode()
	{
		// A run-once node already visited is skipped entirely, including its tag parsing.
		if (dialog.ActiveNode.visited && dialog.ActiveNode.runOnce)
		{
			yield break;
		}
		if (dialog.ActiveNode.type == VELRALIX_DialogueIO.Node.Type.Text || dialog.ActiveNode.type == VELRALIX_DialogueIO.Node.Type.Choice)
		{
			yield return StartCoroutine(ParseNodeForDialogueFlow(dialog.ActiveNode));
			// Waiting before and after speaking keeps this line from overlapping one still playing
			// or a busy game state.
			while (dialog.ActiveActor.TALKING || VELRALIX_GameState.ii.BUSY)
			{
				yield return new WaitForSeconds(0.1f);
			}
			string txt = dialog.ActiveNode.name;
			if (first)
			{
				txt = "<PanCloseOn(CloseUP, 1, 1.5)>" + dialog.ActiveNode.name;
				first = false;
			}
			yield return StartCoroutine(dialog.ActiveActor.ISay(txt));
			while (dialog.ActiveActor.TALKING || VELRALIX_GameState.ii.BUSY)
			{
				yield return new WaitForSeconds(0.1f);
			}

		}

		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator IChoiceNode()
	{
		// Recording the node here is what lets IBegin skip re-speaking it later.
		dialog.LastChoiceNode = dialog.ActiveNode;
		SetupGUIChoicesButtons();

		VELRALIX_DialogueGUI.ii.Show();

		// Polls every 0.1 s; ClickedButton is -1 until a click, is reset after handling one, and
		// the loop runs until the GUI reports closed.
		while (VELRALIX_DialogueGUI.ii.IsOpen)
		{

			if (VELRALIX_DialogueGUI.ii.ClickedButton != -1)
			{
				dialog.ActiveNode = VELRALIX_DialogueGUI.ii.Buttons[VELRALIX_DialogueGUI.ii.ClickedButton].node;
				if (dialog.ActiveNode.actor == null)
				{
					dialog.ActiveActor = VELRALIX_Player.ii;
				}
				VELRALIX_DialogueGUI.ii.ClickedButton = -1;
				VELRALIX_DialogueGUI.ii.Hide();
				yield return StartCoroutine(ITextNode());
			}
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Hides every button, then fills one per choice that is not a visited run-once node. With
	/// reverseOrder and 3 choices, choice 2 goes to button 0 and choice 0 to button 2; a skipped
	/// choice leaves its button hidden instead of shifting the others.
	/// </summary>
	void SetupGUIChoicesButtons()
	{
		foreach (VELRALIX_DialogueGUI.ChoiceButton button in VELRALIX_DialogueGUI.ii.Buttons)
		{
			button.HideButton();

		}
		var guiButtons = VELRALIX_DialogueGUI.ii.Buttons;
		if (reverseOrder)
		{
			for (int i = dialog.ActiveNode.choices.Count - 1; i >= 0; i--)
			{
				//dont show buttons that were already clicked
				if (dialog.GetById(dialog.ActiveNode.choices[i]).visited && dialog.GetById(dialog.ActiveNode.choices[i]).runOnce)
				{
					continue;
				}

				print("Choice :" + dialog.ActiveNode.choices[i]);

				guiButtons[dialog.ActiveNode.choices.Count - 1 - i].buttonText.text = dialog.GetById(dialog.ActiveNode.choices[i]).title;

				guiButtons[dialog.ActiveNode.choices.Count - 1 - i].node = dialog.GetById(dialog.ActiveNode.choices[i]);

				guiButtons[dialog.ActiveNode.choices.Count - 1 - i].ShowButton();


			}
		}
		else
		{
			for (int i = 0; i <= dialog.ActiveNode.choices.Count - 1; i++)
			{

				print("Choice :" + dialog.ActiveNode.choices[i]);
				if (dialog.GetById(dialog.ActiveNode.choices[i]).visited && dialog.GetById(dialog.ActiveNode.choices[i]).runOnce)
				{
					continue;
				}

				guiButtons[i].buttonText.text = dialog.GetById(dialog.ActiveNode.choices[i]).title;

				guiButtons[i].node = dialog.GetById(dialog.ActiveNode.choices[i]);

				guiButtons[i].ShowButton();

			}
		}
	}
	/// <summary>
	/// Builds the buttons from choicesOrder, sorted by a bracketed digit tag in each choice name
	/// that is stripped from the name; a visited run-once choice is removed from choicesOrder
	/// before its tag is read.
	/// </summary>
	void SetupGUIChoices()
	{
		foreach (VELRALIX_DialogueGUI.ChoiceButton button in VELRALIX_DialogueGUI.ii.Buttons)
		{
			button.HideButton();

		}
		var guiButtons = VELRALIX_DialogueGUI.ii.Buttons;

		//loop through choices to get ordering and eliminate already visited ones
		for (int i = 0; i <= dialog.ActiveNode.choices.Count - 1; i++)
		{
			var choice = dialog.GetById(dialog.ActiveNode.choices[i]);
			if (choice.visited && choice.runOnce)
			{
				dialog.ActiveNode.choicesOrder.Remove(choice.id);
				
			}
			var name = choice.name;
			// Only a single digit matches, so tags run from [0] to [9]; a name with [2] sorts
			// after one with [1].
			MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(name, @"\[(\d)\]");
			foreach (Match match in matches)
			{
				int ordering = int.Parse(match.Groups[1].Value);
				dialog.ActiveNode.choicesOrder.Add(choice.id, ordering);
				choice.name = name.Replace(match.Groups[0].Value, string.Empty);
			}
		}
		List<KeyValuePair<string, int>> sortedChoices = dialog.ActiveNode.choicesOrder.ToList();
		sortedChoices.Sort(delegate (KeyValuePair<string, int> firstPair,
									  KeyValuePair<string, int> nextPair)
							  {
								  return firstPair.Value.CompareTo(nextPair.Value);
							  });

		for (int i = 0; i < sortedChoices.Count ; i++)
		{
			guiButtons[i].buttonText.text = dialog.GetById(sortedChoices[i].Key).title;
			guiButtons[i].node = dialog.GetById(sortedChoices[i].Key);
			guiButtons[i].ShowButton();
			print("Choice :" + dialog.ActiveNode.choices[i]);
		}
	}

}
