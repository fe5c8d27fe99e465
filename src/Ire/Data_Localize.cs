/*
 * Serializable data holding an array of text records, each carrying Keyword, Name, Contents and
 * Tooltip strings that Unity can store and restore.
 */
using UnityEngine;
using System;

namespace Ire
{
	[System.Serializable]
	public class SystemData_Localize : SystemData_Base {
			/// <summary>
			/// Unity serializes this array in element order, so entries come back in the order they
			/// were saved.
			/// </summary>
			[SerializeField]
			public SDataLocalize[] data;

	}
}

namespace Ire
{
	[System.Serializable]
	public class SDataLocalize {
			[SerializeField]
			public string Keyword;
			[SerializeField]
			public string Name;
			[SerializeField]
			public string Contents;
			[SerializeField]
			public string Tooltip;

	}
}
