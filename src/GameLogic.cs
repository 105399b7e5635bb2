using UnityEngine;
using Vexe.Runtime.Types;

/// <summary>
/// Holds a spawner reference and an index; Start and Update are empty.
/// </summary>
public class GameLogic : BaseBehaviour {

 
	 public NPC_Spawneer npcSpawner;
	public int NPC_Index;
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
