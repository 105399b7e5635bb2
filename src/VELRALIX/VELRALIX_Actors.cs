/*
 * Serializable marker classes, each carrying one bool that says whether an object has that role
 * and a parameterless constructor. SerializedVELRALIXDialogue also stores startNodeID, the
 * identifier of the dialogue node to begin from.
 */
namespace VELRALIX
{
	[System.Serializable]
	public class SerializedVELRALIXActor
	{
		public bool isActor;
		/// <summary>
		/// The explicit empty constructors let serializers and callers create instances with every
		/// flag false and every string null.
		/// </summary>
		public SerializedVELRALIXActor () {}
	}

	[System.Serializable]
	public class SerializedUAENPC
	{
		public bool isNPC;
		public SerializedUAENPC () {}
	}

	[System.Serializable]
	public class SerializedVELRALIXExaminable
	{
		public bool isExaminable;
		public SerializedVELRALIXExaminable () {}
	}

	[System.Serializable]
	public class SerializedVELRALIXUsable
	{
		public bool isUsable;
		
		public SerializedVELRALIXUsable () {}
	}

	[System.Serializable]
	public class SerializedVELRALIXOpenable
	{
		public bool isOpenable;
		
		public SerializedVELRALIXOpenable () {}
	}

	[System.Serializable]
	public class SerializedVELRALIXContainer
	{
		public bool isContainer;
		
		public SerializedVELRALIXContainer () {}
	}

	[System.Serializable]
	public class SerializedVELRALIXLockable
	{
		public bool isLockable;
		
		public SerializedVELRALIXLockable () {}
	}

	[System.Serializable]
	public class SerializedVELRALIXTalkable
	{
		/// <summary>
		/// This field is named isTakeable although the class is SerializedVELRALIXTalkable. Serialized
		/// data refers to it by that field name.
		/// </summary>
		public bool isTakeable;

		public SerializedVELRALIXTalkable () { }
	}


	[System.Serializable]
	public class SerializedVELRALIXExit
	{
		public bool isExit;
		
		public SerializedVELRALIXExit () {}
	}

	[System.Serializable]
	public class SerializedVELRALIXTakeable
	{
		public bool isTakeable;
		
		public SerializedVELRALIXTakeable () {}
	}

	[System.Serializable]
	public class SerializedVELRALIXCombinable
	{
		public bool isCombinable;
		
		public SerializedVELRALIXCombinable () {}
	}

	[System.Serializable]
	public class SerializedVELRALIXDialogue
	{
		public bool isDialogue;
		/// <summary>
		/// The value is stored only as a string; nothing in these classes checks it against real
		/// node identifiers.
		/// </summary>
		public string startNodeID;
		public SerializedVELRALIXDialogue () {}
	}
	
}
