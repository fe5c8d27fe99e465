using System;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// A method to call by name on a component, set in the inspector. Trigger and Mother call
	/// the public, parameterless method through reflection; spawners also read the component.
	/// </summary>
	[Serializable]
	public class ComponentBinding
	{
		public Component component;
		public string method;
	}
}
