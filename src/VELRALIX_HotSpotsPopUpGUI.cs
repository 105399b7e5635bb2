using UnityEngine;
using UnityEngine.UI;
using VELRALIX;
using Vexe.Runtime.Types;

/// <summary>
/// This component has no fields, and its Start and Update bodies do nothing.
/// </summary>
public class VELRALIX_HotSpotsPopUpGUI : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
