using System;
using Models;

namespace NAP
{
	/// <summary>
	/// One alliance asking another for a pact.
	/// </summary>
	[Serializable]
	public class NAPRequest2
	{
		public UsedAlliances.AllianceName requester;
		public UsedAlliances.AllianceName receiver;
	}
}
