/*
 * Monster affect manager that inherits SDataAffectMgr and adds no members.
 */
using UnityEngine;

namespace Ire
{
	public class SDataMonsterAffectMgr : SDataAffectMgr 
	{
		public SDataMonsterAffectMgr ()
		{
		}
	}
}
