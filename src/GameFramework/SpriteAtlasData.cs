/*
 * Holds one atlas's sprites keyed by sprite name, together with the real time of last use.
 * GetOneSprite refreshes that time, and ResourceManager reads it to choose which atlases to evict.
 */
using UnityEngine;
using System.Collections.Generic;



namespace GameFramework
{
    /**
    @brief SpriteAtlas的数据结构
    */
    public class SpriteAtlasData
    {

        private float m_LastTime;//上次使用的时间
        private string m_AtlasPath = string.Empty;
        private Dictionary<string, Sprite> m_SpriteDic = new Dictionary<string, Sprite>();

        /**
        @brief 构造函数
        @param  atlasPath 图集路径 
        @param  sprites 一张图集中对应的sprite数组 
        */
        public SpriteAtlasData(string atlasPath, Sprite[] sprites)
        {
            m_LastTime = Time.realtimeSinceStartup;
            if (sprites != null && sprites.Length > 0)
            {
                m_AtlasPath = atlasPath;
                Sprite curSp = null;
                string spKey = string.Empty;
                m_SpriteDic.Clear();
                for (int i = 0; i < sprites.Length; i++)
                {
                    curSp = sprites[i];
                    spKey = curSp.name;
                    // Sprites sharing a name overwrite earlier ones, so the last one in the array
                    // wins.
                    m_SpriteDic[spKey] = curSp;
                }
            }
        }
        public float LastTime
        {
            get { return m_LastTime; }
        }
        public string AtlasPath
        {
            get { return m_AtlasPath; }
        }
        public Sprite GetOneSprite(string key)
        {
            // The timestamp is refreshed before the lookup, so a miss still counts as use.
            m_LastTime = Time.realtimeSinceStartup;
            Sprite result = null;
            if (!string.IsNullOrEmpty(key) && m_SpriteDic != null && m_SpriteDic.ContainsKey(key))
            {
                result = m_SpriteDic[key];
            }
            return result;
        }

        public void Dispose()
        {
            // Only empties the map; afterwards every lookup returns null.
            m_SpriteDic.Clear();
        }
    }
}
