using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VELRALIX;

/// <summary>
/// Reads the JSON export of the dialogger editor and keeps the flow of one conversation: the
/// active node, the actor who speaks it and the last node whose choices were shown.
/// </summary>
public class VELRALIX_DialogueIO
{
	public enum DialogStatus { Running, Finished }

	public class Node
	{
		// "Node" in the export is an empty node.
		public enum Type { Text, Choice, Set, Empty }

		public string id, name, title, actor, next, variable, value;
		public List<string> choices;
		[JsonIgnore]
		public Type type;
		public bool visited, runOnce, endNode, endAndRestartNode;
		public Dictionary<string, int> choicesOrder = new Dictionary<string, int>();
	}

	List<Node> nodes = new List<Node>();
	Node activeNode;

	public DialogStatus Status;
	public Node LastChoiceNode;
	public Actor ActiveActor;

	/// <summary>
	/// Setting the node also sets ActiveActor: the actor its actor name maps to in
	/// DialoggerActors, or the player when it names none.
	/// </summary>
	public Node ActiveNode
	{
		get { return activeNode; }
		set
		{
			activeNode = value;
			Actor actor = null;
			if (value.actor == null || !VELRALIX_Defaults.ii.DialoggerActors.TryGetValue(value.actor, out actor))
				actor = VELRALIX_Player.ii;
			ActiveActor = actor;
		}
	}

	public IEnumerable<Node> Load(string json)
	{
		nodes = new List<Node>();
		foreach (JObject item in JArray.Parse(json))
		{
			Node node = item.ToObject<Node>();
			string type = (string)item["type"];
			node.type = type == "Node" ? Node.Type.Empty : (Node.Type)System.Enum.Parse(typeof(Node.Type), type);
			nodes.Add(node);
		}
		return nodes;
	}

	public void Begin(Node node)
	{
		Status = DialogStatus.Running;
		LastChoiceNode = null;
		ActiveNode = node;
	}

	public Node GetById(string id)
	{
		return nodes.Find(delegate(Node n) { return n.id == id; });
	}

	/// <summary>
	/// Goes on to node.next. A dead end finishes the dialog when DeadEndDialoggerNodesEndsDialog
	/// is set or no menu was shown yet, and otherwise goes back to LastChoiceNode.
	/// </summary>
	public void NextNode(Node node)
	{
		if (!string.IsNullOrEmpty(node.next))
			ActiveNode = GetById(node.next);
		else if (VELRALIX_GameOptions.ii.DeadEndDialoggerNodesEndsDialog || LastChoiceNode == null)
			Status = DialogStatus.Finished;
		else
			ActiveNode = LastChoiceNode;
	}
}
