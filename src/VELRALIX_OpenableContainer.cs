/*
 * Extends the openable with an ordered list of items. TakeItem removes the first entry when open,
 * speaks closedText when closed and does nothing when locked. autoExamineItems builds the sentence
 * that Examine speaks for an open container.
 */
using UnityEngine;
using System.Collections.Generic;
using VELRALIX;

public class VELRALIX_OpenableContainer : VELRALIX_Openable 
{
    [Tooltip("Text the player will say the contents of the container when open. Specified in defaults \n else it will use, the openable 'open' custom text")]
    public bool AutoExamineItems;

    [Header("----------------------------------------------------------------")]
    [Space(2)]
    [Header("Container Module")]
    public List<VELRALIX_Item> Items = new List<VELRALIX_Item>();

    public void TakeItem()
    {
		if(state == DoorStates.Closed)
		{
			VELRALIX_Player.ii.Say(closedText);
		}
        if (state == DoorStates.Open)
        {
            RemoveFirstItem();
        }
    }

    public void RemoveFirstItem()
    {
        if (Items.Count>0)
        {
            // Only the list entry is removed here. An empty list instead makes the player speak
            // the container default line.
            Items.RemoveAt(0);
        }
        else
        {
            VELRALIX_Player.ii.Say(VELRALIX_Defaults.ii.GetContainerDefaults());
        }
    }

    public string autoExamineItems()
    {
        string s = string.Empty;
        if (Items.Count == 0)
        {
            s =  VELRALIX_Defaults.ii.GetContainerDefaults();
        }
        else
        {
            s = VELRALIX_Defaults.ii.GetContainerAutoItemText();

            foreach (VELRALIX_Item item in Items)
            {
                s += " " + item.getFriendlyName();

                // For example, items A, B and C give prefix + " A , B and C.": index 0 is below
                // Count - 2, index 1 equals it and index 2 ends the list. IndexOf finds the first
                // occurrence, so a duplicate entry is punctuated by its first position.
                if (Items.IndexOf(item) == Items.Count - 2)
                {
                    s += " and";
                }
                else if(Items.IndexOf(item) < Items.Count - 2)
                {
                    s += " ,";
                }
                else
                {
                    s += ".";
                }
            }
        }
        return s;
    }
}
