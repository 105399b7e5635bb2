/*
 * Debug panel driven from the inspector: methods marked Show are exposed there, grouped by
 * Category. They forward directly to the game's singletons to load or save one fixed save slot,
 * toggle the phablet, deliver datalogs or private messages, and update quests. InventoryItems
 * lists inventory slots with line numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using Vexe.Runtime.Types;
using VELRALIX.DataLogsManager;
using static VELRALIX.Inventory;

namespace VELRALIX {
	[DefineCategory("GameState", new string[] { })]
	[DefineCategory("Inventory", new string[]{})]
	[DefineCategory("Social", new string[]{})]
	public class VELRALIXDebugConsole : BaseBehaviour {

		[Category("Inventory")]
		[Display(Seq.LineNumbers)]
		public List<InventorySlot> InventoryItems;

		[Show, Category("GameState")]
		void LoadGame(){
			// Load and save use the same slot name, so a save overwrites what a later load reads.
			SaveSystem.ii.LoadState ("Savegame001");
		}

		[Show, Category("GameState")]
		void SaveGame(){
			SaveSystem.ii.SaveState ("Savegame001");
		}

		[Show, Category("Social")]
		public void TogglePhablet(){
			// The game state's PHABLET_OPEN flag decides whether this call closes or opens the
			// phablet.
			if (VELRALIX_GameState.ii.PHABLET_OPEN) {
				PhabletGUI.ii.Close();
			} else {
				PhabletGUI.ii.Open();
			}
		}

		[Show, Category("Social")]
		void ReceiveDatalog(int index){
			DataLogController.ii.ReceiveDatalog (index);
		}

		[Show, Category("Social")]
		void ReceivePM(string user, string pmKey){
			PrivateMessagesController.ii.ReceivePM(user, pmKey);
		}

		[Show, Category("Social")]
		void ReceivePM(string user, string pmKey, string pm){
			PrivateMessagesController.ii.ReceivePM(user, pmKey, pm);
		}

		[Show, Category("Quests")]
		void UpdateQuest(string quest, string property, string data){
			QuestManager.ii.UpdateQuest (quest, property, data);
		}

		void Awake()
		{
		}
	}

}
