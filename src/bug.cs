using System.Collections.Generic;
using UnityEngine;
using VELRALIX;
using PELRINIX;

public class bug : MonoBehaviour
{
    public TextAsset[] txt;
    public Dictionary<string, TextAsset> dict;

    /// <summary>
    /// Looked up lazily on first access; stays null when no bug exists in the scene, so the search
    /// repeats on each later call.
    /// </summary>
    static bug _ii = null;
    public static bug ii
    {
        get
        {
            if (_ii == null)
            {
                _ii = (bug)FindObjectOfType(typeof(bug));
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
