/*
 * A singleton that writes hotspot labels into two UI Text components. hotspotText shows the
 * focused object's name, or "Use X with Y" when an inventory item is selected. actionText lists
 * the key hints for the actions the object supports. Keyboard movement calls UpdateText every
 * frame while its hotspot ray hits something and ClearText when it does not. The action line is
 * refreshed only in keyboard input mode. Both GameObjects must carry a Text component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VELRALIX;
using Vexe.Runtime.Types;

public class VELRALIX_HotSpotsGUI : MonoBehaviour
{
    public GameObject hotspotText;
    public GameObject actionText;

    public string LookKey;
    public string TakeKey;
    public string OpenKey;
    public string UseKey;
    

    private static VELRALIX_HotSpotsGUI _ii = null;
    // Singleton
    public static VELRALIX_HotSpotsGUI ii
    {
        get
        {
            if (_ii == null)
            {
                _ii = (VELRALIX_HotSpotsGUI)GameObject.FindObjectOfType(typeof(VELRALIX_HotSpotsGUI));
            }
            return _ii;
        }
    }

    public String HotspotText
    {
        get
        {
            return hotspotText.GetComponent<Text>().text;
        }
        set
        {
            hotspotText.GetComponent<Text>().text = value;
        }
    }

    /// <summary>
    /// Needs VELRALIX_Player.ii and Controls.ii to exist. The hint line depends only on the object,
    /// not on the selected item.
    /// </summary>
    public void UpdateText(InteractiveObject obj)
    {
        if (VELRALIX_Player.ii.SelectedInventoryObject)
        {
            hotspotText.GetComponent<Text>().text = "Use " + VELRALIX_Player.ii.SelectedInventoryObject.getName() + " with " + obj.Name;
        } else
        {
            hotspotText.GetComponent<Text>().text = obj.Name;
        }
        if (VELRALIX.Controls.ii.inputType == InputType.Keyboard)
        {
            UpdateActionText(obj.gameObject);
        }
    }

    public void ClearText()
    {
        // Writes only when the text is not already empty, so repeated calls leave it untouched.
        if (hotspotText.GetComponent<Text>().text != string.Empty)
        {
            hotspotText.GetComponent<Text>().text = string.Empty;
        }

        if (actionText.GetComponent<Text>().text != string.Empty)
        {
            actionText.GetComponent<Text>().text = string.Empty;
        }
    }

    public void UpdateActionText(GameObject obj)
    {
        // Hints are built in the order Use, Take, Look, Open, each followed by two spaces.
        // Example: usable and examinable with UseKey "E" and LookKey "L" gives "E  L  ".
        string actionChars = string.Empty;
        // obj must carry an InteractiveObject, or the flag checks below throw.
        InteractiveObject iObj = obj.GetComponent<InteractiveObject>();
        if (iObj.usable)
        {
            actionChars = actionChars + UseKey + "  ";
        }
        if (iObj.takeable)
        {
            actionChars = actionChars + TakeKey + "  ";
        }
        if (iObj.examinable)
        {
            actionChars = actionChars + LookKey + "  ";
        }
        if (iObj.openable)
        {
            actionChars = actionChars + OpenKey + "  ";
        }

        actionText.GetComponent<Text>().text = actionChars;
    }
}
