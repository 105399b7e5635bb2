/*
 * An interactive datalog pickup. Executing it hands the datalog with dataLogID to the datalog
 * controller, then waits, checking every 0.1 s, until the reader is closed. In the editor, the
 * Find button copies that datalog's fields into a serialized read-only copy. Update repaints the
 * sprite with tint every frame, in edit mode too.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Vexe.Runtime.Types;

namespace VELRALIX
{
	[ExecuteInEditMode]
	public class DataCube : Usable {
		
		public SpriteRenderer spriteRenderer;
		public Color32 tint;
		[Button("Find")]
		public string dataLogID;
		[DontSerialize]
		public Datalog datalog;
		[SerializeField]
		public ReadOnlyDatalog roDatalog;


		private void OnEnable(){ 
			objectAnimator = GetComponent<Animator>();
			spriteRenderer = GetComponent<SpriteRenderer>();
			interactiveObject = GetComponent<InteractiveObject>();
		}

		private void Find(){ 
			datalog = DataLogController.ii.GetDatalog(dataLogID);
			roDatalog = new ReadOnlyDatalog ();
			roDatalog.ID = datalog.ID;
			roDatalog.Title = datalog.Title;
			roDatalog.Body = datalog.Body;
			roDatalog.Username = datalog.Username;
		}

		void Update(){
			spriteRenderer.color = tint;
		}

		public override IEnumerator ExecuteAction ()
		{
			DataLogController.ii.ReceiveDatalog (DataLogController.ii.GetDatalog(dataLogID));
			while (VELRALIX_GameState.ii.DATALOG_READER_OPEN) {
				yield return new WaitForSeconds (0.1f);
			}
		}
	}

}
