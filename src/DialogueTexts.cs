using System.Collections.Generic;
using UnityEngine;
using VELRALIX;
using PELRINIX;

public class DialogueTexts : MonoBehaviour
{
    public TextAsset[] txt;
    public Dictionary<string, TextAsset> dict;

    /// <summary>
    /// Looked up lazily on first access; stays null when no DialogueTexts exists in the scene, so the
    /// search repeats on each later call.
    /// </summary>
    static DialogueTexts _ii = null;
    public static DialogueTexts ii
    {
        get
        {
            if (_ii == null)
            {
                _ii = (DialogueTexts)FindObjectOfType(typeof(DialogueTexts));
            }
            return _ii;
        }
    }

    void Start()
    {
        dict = new Dictionary<string, TextAsset>();

        for (int i = 0; i < txt.Length; i++)
            dict.Add(txt[i].name, txt[i]);
    }
}
