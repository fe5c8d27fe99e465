using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Adds no members; every load and lookup comes from SDataActionMgr.
	/// </summary>
	public class SDataPlayerActionMgr : SDataActionMgr 
	{
		public SDataPlayerActionMgr ()
		{
		}
	}
}
