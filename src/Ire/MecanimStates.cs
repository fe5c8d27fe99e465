using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Names of Animator states by hash. Every name the animation classes register through
	/// MecanimBehaviour.states is recorded under the hash of the full name and of its short name
	/// (the part after the last '.'); other hashes fall back to the names the Animator has hashed.
	/// </summary>
	public static class MecanimStates
	{
		private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		/// <summary>Records a state name and returns the hash of it.</summary>
		public static int Register(string stateName)
		{
			int hash = Animator.StringToHash(stateName);
			lock (names)
			{
				names[hash] = stateName;
				int dot = stateName.LastIndexOf('.');
				if (dot >= 0)
				{
					int shortHash = Animator.StringToHash(stateName.Substring(dot + 1));
					if (!names.ContainsKey(shortHash)) names[shortHash] = stateName;
				}
			}
			return hash;
		}

		/// <summary>The state name for a hash, or an empty string when none is known.</summary>
		public static string GetStateName(int hash)
		{
			string name;
			lock (names)
			{
				if (names.TryGetValue(hash, out name)) return name;
			}
			name = Animator.HashToName(hash);
			return name ?? string.Empty;
		}
	}
}
