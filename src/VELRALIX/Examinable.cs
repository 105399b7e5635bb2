/*
 * Examine action for an interactive object: it posts an Examine event, picks a line according to
 * examineBehaviour and has the player say it. The private examineCount, reset in Awake, indexes
 * examineText and is advanced after each linear read by countExaminations. Random reads use
 * RandomText only when useRandomDefaultsTexts is off, and otherwise use the shared defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection.Emit;
using Newtonsoft.Json;
using VELRALIX;
using Vexe.Runtime.Extensions;
using Vexe.Runtime.Helpers;
using Vexe.Runtime.Types;
using UnityEngine;


namespace VELRALIX {
	// Defines Inspector categories
	[DefineCategory("Examinable", 2.80f,
	                "examineText",
	                "useRandomDefaultsTexts",
	                "RandomText",
	                "examineCount",
	                "examineBehaviour")
	]
	
	
	[Serializable]
	[RequireComponent(typeof(InteractiveObject))]
	public class Examinable: Actions {   
		
		[Comment("It affects the variations in the player speech when examinig \n" +
		         "[LinearText]: Go through the linear list then repeat from beggining \n"+      
		         "[LinearThenLast] Go through the linear list then repeat the last.\n"+
		         "[LinearThenRandom] Go through the linear list then through the random list. \n"+
		         "[RandomText] Get a random text from the list \n"+
		         "[Event] Will ignore everything and just play the before and after Events"
		         
		         
			,true)]
		public examineType examineBehaviour;
		
		
		[Paragraph]
		[PerItem("Paragraph")]
		[Display((Seq)10)]
		public string[] examineText;
				
		
		[VisibleWhen("!useRandomDefaultsTexts")]
		public string[] RandomText;
		
		
		/// <summary>
		/// Index of the next linear text; for LinearThenRandomText it keeps growing past the end of
		/// the list.
		/// </summary>
		private int examineCount;
		
		
		public bool useRandomDefaultsTexts = true;
		
		public enum examineType{
			LinearText,  LinearThenLastText, LinearThenRandomText, RandomText, Event
		}        


		private void Awake(){
			examineCount = 0;
			ActionID = ActorActions.Examine;
		}
		
		public override void Reset(){
			MoveActorBeforeAction = false;
			ActionID = ActorActions.Examine;
		}
		
		
		public override IEnumerator ExecuteAction(){
				
			interactiveObject.PostEvent(ActorActions.Examine);
			
			string _speech = string.Empty;
			                                 
			// Event mode leaves _speech empty, and that empty string is still passed to ISay
			// below; the random mode leaves examineCount untouched.
			switch(examineBehaviour){
				
				case examineType.LinearText:	
					_speech = ExamineLinear();
					countExaminations();
					break;
					
				case examineType.LinearThenLastText:
					// Reads through ExamineLinear directly; countExaminations stops the index at
					// the last text, so it stays in range.
					_speech = ExamineLinear();
					countExaminations();
					break;
					
				case examineType.LinearThenRandomText:
					_speech = ExamineLinearThenRandom();
					countExaminations();
					break;
					
				case examineType.RandomText:
					_speech = ExamineRandom();
					break;
				case examineType.Event:
					break;	
			}		
			
			yield return StartCoroutine(VELRALIX_Player.ii.ISay(_speech));
			yield return CutsceneController.ii.StartCoroutine(VELRALIX_Player.ii.SetEmotion(ActorEmotions.normal));
			
			yield return new WaitForSeconds(0.01f);
			
		}

		
		/// <summary>
		/// Returns the text at examineCount, which callers keep below examineText.Length; an empty
		/// list falls back to a random line.
		/// </summary>
		public string ExamineLinear(){
			
			if(examineText.Length > 0){
				return examineText[examineCount];	
			}else{
				return ExamineRandom();
			}
		}
		
		public string ExamineRandom(){
			
			// The custom list wins only when defaults are switched off and it has entries; the int
			// Range excludes its upper bound, so three entries give indices 0 to 2.
			if(!useRandomDefaultsTexts && RandomText.Length > 0){
				return RandomText[UnityEngine.Random.Range(0, RandomText.Length)];
			}
			return VELRALIX_Defaults.ii.GetExamineDefaults();	
		}
		
		public string ExamineLinearThenRandom(){
			
			// Any other mode goes straight to random. With three texts, counts 0 to 2 read
			// linearly and any count of 3 or higher reads a random line.
			if(examineBehaviour == examineType.LinearThenRandomText){
				
				if(examineCount < examineText.Length){
					return ExamineLinear();	
				}else{
					return ExamineRandom();
				}	
			}else{
				return ExamineRandom();	
			}
			
			
		}
		
		/// <summary>
		/// With three texts, LinearText reads 0,1,2,0,1… and LinearThenLastText reads 0,1,2,2,2….
		/// LinearThenRandomText counts 0,1,2,3… and switches to random lines once past the end.
		/// </summary>
		private void countExaminations(){
			
			
			if(examineBehaviour == examineType.LinearText){
				
				examineCount++;
				if(examineCount >= examineText.Length){
					examineCount = 0;	
				}
				
			}
			
			if(examineBehaviour == examineType.LinearThenLastText){
				
				if(examineCount < examineText.Length -1 ){
					examineCount++;	
				}	
			}
			
			if(examineBehaviour == examineType.LinearThenRandomText){
				examineCount++;	
					
			}
		}
	

		
		
	}


}
