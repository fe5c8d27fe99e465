/*
 * Unity component serializing an array of ScriptableObject references.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData : MonoBehaviour
	{
		[SerializeField] public ScriptableObject[] scripts;
	}
}
