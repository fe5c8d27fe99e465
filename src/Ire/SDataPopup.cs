/*
 * Serializable record of one popup: its PopupType plus delay, duration and fade timings held as
 * floats.
 */
using UnityEngine;
using System;

namespace Ire
{
    [Serializable]
    public class SDataPopup
    {
        [SerializeField]
        public PopupType Type;

        [SerializeField]
        public float delay;

        [SerializeField]
        public float duration;

        [SerializeField]
        public float fade;
        
        public void Clear()
        {
            
        }
    }
}
