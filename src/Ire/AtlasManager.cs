/*
 * Builds a name-based sprite lookup from inspector-assigned lists. In Awake every package is
 * folded into a dictionary keyed first by atlas name and then by sprite name, and GetSprite reads
 * from that dictionary. Lookups made before Awake has run find nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
    public class AtlasManager : SingletonMonoBehaviour<AtlasManager>
    {
        [Serializable]
        public struct SpritePackage
        {
            public string atlasName;
            public List<Sprite> listSprtes;
        }

        public List<SpritePackage> m_listSprites = new List<SpritePackage>();

        [SerializeField]
        public Dictionary<string, Dictionary<string, Sprite>> m_dicAtlas = new Dictionary<string, Dictionary<string, Sprite>>();

        protected override void Awake()
        {
            base.Awake();

            // Packages that share an atlas name merge into one inner dictionary, where the first
            // sprite with a given name wins and later duplicates are dropped. For example,
            // packages "UI" {btn, icon} and "UI" {btn, bg} give UI → btn (from the first), icon,
            // bg.
            for(int i = 0; i < m_listSprites.Count; i ++)
            {
                if(!m_dicAtlas.ContainsKey(m_listSprites[i].atlasName))
                {
                    Dictionary<string, Sprite> tmp = new Dictionary<string, Sprite>();

                    for(int j = 0; j < m_listSprites[i].listSprtes.Count; j++)
                    {
                        Sprite s = m_listSprites[i].listSprtes[j];
                        if(!tmp.ContainsKey(s.name))
                        {
                            tmp.Add(s.name, s);
                        }
                    }

                    m_dicAtlas.Add(m_listSprites[i].atlasName, tmp);
                }
                else
                {
                    Dictionary<string, Sprite> tmp = m_dicAtlas[m_listSprites[i].atlasName];

                    for(int j = 0; j < m_listSprites[i].listSprtes.Count; j++)
                    {
                        Sprite s = m_listSprites[i].listSprtes[j];
                        if(!tmp.ContainsKey(s.name))
                        {
                            m_dicAtlas[m_listSprites[i].atlasName].Add(s.name, s);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when either the atlas name or the sprite name is unknown, so callers must
        /// check the result.
        /// </summary>
        public Sprite GetSprite(string atlasName, string spriteName)
        {
            Dictionary<string, Sprite> tmp;
            Sprite s;

            if(m_dicAtlas.TryGetValue(atlasName, out tmp))
            {
                if(tmp.TryGetValue(spriteName, out s))
                {
                    return s;
                }
            }

            return null;
        }
    }
}
