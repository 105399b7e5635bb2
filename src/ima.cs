using UnityEngine;
using PELRINIX;

public class ima : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
