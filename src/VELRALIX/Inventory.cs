/*
 * Slot-based item inventory drawn on a UI canvas and reached through the lazily cached
 * Inventory.ii. Each InventorySlot pairs a slot GameObject with its Item and the Image that shows
 * the item's sprite. AddItem fills the first empty slot. SelectSlot, also used by CombineItem,
 * tints the slot and records the item on VELRALIX_Player.ii and VELRALIX_GameState.ii. A slot's
 * pop-up is shown by raising that slot in place, and Show and Hide fade the canvas group's alpha.
 */
using Vexe.Runtime.Helpers;
using Vexe.Runtime.Extensions;
using Vexe.Runtime.Types;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace VELRALIX{
	
	
    public class Inventory : BaseBehaviour 
	{
		
		[System.Serializable]
		public class InventorySlot{
			
			public GameObject slotGameObject;
			public Item item;
			public Sprite itemSprite;
			public GameObject itemSpriteGO;
			public bool isPopupOpen = false;
			
			private GameObject inventoryActionPopUp;
			
			/// <summary>
			/// Needs item to be set first, as AddItem does, because itemSprite is read from
			/// item.inventorySprite rather than from the argument.
			/// </summary>
			public void SetSprite( Sprite sprite ){
				
				Image itemSpriteGOImg = itemSpriteGO.GetComponent<Image>();
				itemSpriteGOImg.enabled = true;
				itemSpriteGOImg.sprite = sprite;
				
				itemSprite = item.inventorySprite;
					
			}
			
			public void RemoveSprite(){
				
				Image itemSpriteGOImg = itemSpriteGO.GetComponent<Image>();
				// The sprite reference stays on the Image; only its visibility changes.
				itemSpriteGOImg.enabled = false;
					
			}
			
			
			/// <summary>
			/// Opening raises the slot to local y 40 and is refused while ActionsPopup.ii is open;
			/// ClosePopUp returns it to the local origin, x included.
			/// </summary>
			public void OpenPopUp(){
				
				
				if(!ActionsPopup.ii.IsOpen()){
					slotGameObject.transform.localPosition = new Vector2(slotGameObject.transform.localPosition.x,40);
					isPopupOpen = true; 
				}
				
			}
			
			public void ClosePopUp(){ 
				
				slotGameObject.transform.localPosition = Vector2.zero;
				isPopupOpen = false;
			}
			
			public bool isEmpty(){
				
				if(item != null){
					return false;
				}else{
					return true;	
				}
				
			}
			
			public override string ToString(){
				
				if(item == null){
					
					return "Empty";
					
				}else{
					
					return item.name + " (" + item.gameObject.name + ")" ?? "Empty";	
				}
				
				
			}
			
	
			
		}
			
		public List<InventorySlot> slots = new List<InventorySlot>();
		
		public VELRALIX_Item tempItem;
		public LayerMask inventoryLayer;
		public Canvas inventoryCanvas;
		
		public CanvasGroup inventoryCanvasGroup;
		public GraphicRaycaster raycaster;
		public float animationFadeSpeed;
		
		//For self reference
		private static Inventory _ii = null;
		
		private int selectedSlot;
		
		public static Inventory ii {
			
			get{
				
				// FindObjectOfType returns null when no Inventory exists, so the search repeats on
				// each access until one is found.
				if(_ii == null){
					
					_ii = (Inventory)FindObjectOfType(typeof(Inventory));	
				}
				
				return _ii;
			}
			
		}
		
		void Start () {
		
		}
		
		public void AddItem(Item item){
			
			int slotIndex = FindEmptySlot();
			
			// A full inventory leaves the item untouched and makes the player say so.
			if(slotIndex >= 0){
			
				slots[slotIndex].item = item;
				
				slots[slotIndex].SetSprite(item.inventorySprite);
				
				item.SetInventorySlot(slotIndex);
				
			}else{
				VELRALIX_Player.ii.Say("I can't carry any more objects!");					
			}
		}
		
	
		public void RemoveItemAtIndex(int index){
			
			slots[index].item = null;
			
			slots[index].RemoveSprite();
			
		}
		
		/// <summary>
		/// Returns the lowest empty index, or -1 when every slot is taken or the list is empty.
		/// </summary>
		public int FindEmptySlot(){
			
			for(int i = 0; i < slots.Count; i++){
				
				if(slots[i].isEmpty()){
											
					return i;	
				}
			}
			
			return -1;
		}
		
		public void SelectSlot(int index){
			
			if(slots[index].item != null){
					
					slots[index].slotGameObject.GetComponent<Image>().color = Color.red;
					
					Item item = slots[index].item;
					
					VELRALIX_Player.ii.SelectedInventoryObject = item;
					
					VELRALIX_GameState.ii.INVENTORY_ITEM_SELECTED = true;
					
					// DeSelectSlot does not reset this, so GetSelectedSlot keeps returning the
					// last selected index.
					selectedSlot = index;
			}
		}
		
		public void DeSelectSlot(int index){
			
			if(slots[index].item != null){
					
					slots[index].slotGameObject.GetComponent<Image>().color = Color.white;
				
					VELRALIX_Player.ii.SelectedInventoryObject = null;
					
					VELRALIX_GameState.ii.INVENTORY_ITEM_SELECTED = false;
					
			}
		}
		public void OpenSlotPopUp(int index){
			
			if(slots[index].item != null){
				
				if(slots[index].isPopupOpen){
					slots[index].ClosePopUp();
				}else{
						// Closing the others first keeps at most one slot raised.
						CloseAllPopUps();
						slots[index].OpenPopUp();
				}
			}
		}
		
		public void ExamineItem(int index){
			
			CloseAllPopUps();
			
			//Tell the core player my focus is...
			VELRALIX_Player.ii.FocusedObject = slots[index].item.gameObject.GetComponent<InteractiveObject>();
			
			
			CharacterActions.Examine();
			
			
		}
		public void CombineItem(int index){
			
			CloseAllPopUps();
			
			SelectSlot(index);
			
		}
		
		private void CloseAllPopUps(){
			for(int i = 0; i < slots.Count; i++){
				slots[i].ClosePopUp();
			}
			
		}
		
		public int GetSelectedSlot(){
			return selectedSlot;
				
		}
		
		public void Show(){
			StartCoroutine(FadeTo(true, 1f, animationFadeSpeed));
				
		}
		
		public void Hide(){
			StartCoroutine(FadeTo(false, 0f, animationFadeSpeed));
				
		}
		
		
		IEnumerator FadeTo(bool Enabled, float aValue, float aTime) {
	      	      		
			float alpha = inventoryCanvasGroup.alpha;
	        
			// t moves by deltaTime / aTime per frame, so aTime 0.5 at 60 frames per second takes
			// about 30 frames; the final line snaps to the exact target.
			for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime) {
	         
		  		inventoryCanvasGroup.alpha = Mathf.Lerp(alpha, aValue, t);
		  	
				yield return null;
	     	}
	     	
	    	inventoryCanvasGroup.alpha = aValue;

    	}
		
	
		
		
		
		
	}
}
