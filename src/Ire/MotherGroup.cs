/*
 * Component that only stores a quest index on its GameObject.
 */
using UnityEngine;
using System;

namespace Ire
{
	[Serializable()]
	public class MotherGroup : MonoBehaviour
	{
        public int questIndex = 0;
	}
}
