using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELRALIX;
using Vexe.Runtime.Types;

/// <summary>
/// Sends the customers in one after another. The current customer
/// stands at spot, the others wait at away (outside the room). They are moved, not deactivated,
/// so the conversation that sends a customer away keeps running on it.
/// </summary>
public class NPC_Spawneer : BetterBehaviour
{
	[System.Serializable]
	public class Customer
	{
		public Actor actor;
		public int score;
		public int totalOfFailedSalesTried;
	}

	[Comment("The customers in the order they come in", true)]
	public List<Customer> customers;
	[Comment("Where the current customer stands", true)]
	public Transform spot;
	[Comment("Where the other customers wait, out of sight", true)]
	public Transform away;
	[Show]
	int current = -1;

	private static NPC_Spawneer _ii = null;
	// Singleton
	public static NPC_Spawneer ii
	{
		get
		{
			if (_ii == null)
			{
				_ii = (NPC_Spawneer)GameObject.FindObjectOfType(typeof(NPC_Spawneer));
			}
			return _ii;
		}
	}

	void Start()
	{
		foreach (Customer customer in customers)
			customer.actor.transform.position = away.position;
		StartCoroutine(IExecute());
	}

	/// <summary>
	/// Sends the current customer away and the next one in.
	/// </summary>
	public IEnumerator IExecute()
	{
		if (current >= 0)
			customers[current].actor.transform.position = away.position;
		current++;
		Customer next = customers[current];
		next.actor.transform.position = spot.position;
		VELRALIX_GameState.ii.CurrentCustormer = next.actor;
		VELRALIX_GameState.ii.CurrentCustormerNPCSpawn = next;
		Debug.Log("Customer: " + next.actor.actorName);
		yield return new WaitForSeconds(0.1f);
	}
}
