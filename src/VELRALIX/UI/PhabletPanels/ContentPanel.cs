/*
 * Fills a phablet panel with datalogs. PopulateDataLogs hands each Datalog to the left panel,
 * which makes a button from buttonPrefab under buttonPanel and labels it with the log's title. A
 * click on that button shows the log's ID, title, username, body and portrait in the right panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;

namespace VELRALIX.UI.PhabletPanels
{
	public class ContentPanel : BetterBehaviour
	{

		public class LeftPanel {
			public GameObject buttonPanel;
			public GameObject buttonPrefab;
			public RightPanel rightPanel;
	

			[Show]
			public void addDatalog(Datalog log){
				GameObject btn = Instantiate(buttonPrefab) as GameObject;
				btn.transform.SetParent (buttonPanel.transform);
				// SetParent keeps the world scale by default, so the local scale is reset to one
				// to follow the panel's own scale.
				btn.transform.localScale = Vector3.one;
				btn.GetComponentInChildren<Text>().text = log.Title;
				// The delegate captures this log, so each button shows its own entry.
				btn.GetComponent<Button>().onClick.AddListener(delegate{ClickedButton(log);});
				
			}
			
			public void ClickedButton(Datalog log){
				rightPanel.title.text = log.ID;
				rightPanel.subtitle.text = log.Title;
				rightPanel.userName.text = log.Username;
				rightPanel.body.text = log.Body;
				rightPanel.portrait.sprite = Utilities.GetUserPortrait(log.Username);
			}
		
		}

		public class RightPanel {
			public Text title;
			public Text subtitle;
			public Text userName;
			public Text body;
			public Image portrait;
		}
		
		public LeftPanel leftPanel; 

		[Show]
		public void PopulateDataLogs(List<Datalog> datalogList){
			foreach(Datalog d in datalogList){
				leftPanel.addDatalog(d);
			}
		}


	}
}
