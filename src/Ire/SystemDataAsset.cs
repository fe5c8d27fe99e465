/*
 * ScriptableObject type whose only serialized field is an integer version.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemDataAsset : ScriptableObject
	{
		[SerializeField] public int version;
	}
}
