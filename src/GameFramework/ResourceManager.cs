/*
 * Caches the sprites of each atlas path in memory and hands out single sprites by name, loading
 * through AssetFrame.ResManager on a cache miss. ResourceLoadSprite checks m_AtlasDic, falls back
 * to ResourceLoadAll, wraps the result in a SpriteAtlasData and reads the sprite from it, which
 * also stamps that atlas's last-use time. UnLoadAssets and the timer callback both go through
 * UnLoadResources. UnLoadResources trims the cache by those timestamps, then forces a garbage
 * collection and unloads unused Unity assets. InitManifest must be called on the lazily created
 * singleton before anything is cached, and a separate coroutine downloads audio clips through WWW
 * and hands them to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace GameFramework
{
    /// <summary>
    /// 只管理美术资源  和基础玩法资源 关卡资源
    /// </summary>
    public class ResourceManager
    {
        private const int checkResTime = 5;
        /// <summary>
        /// Cache limit used by UnloadSpriteAtlas: above this count the oldest atlases are evicted
        /// down to it, while at or below it only idle ones are dropped.
        /// </summary>
        private const int atlasMaxCount = 10;
        /// <summary>
        /// Keyed by the resource path passed to ResourceLoadSprite. It stays null until
        /// InitManifest runs, and until then the add, get and remove helpers do nothing, so sprites
        /// are loaded on every call and never cached.
        /// </summary>
        private Dictionary<string, SpriteAtlasData> m_AtlasDic;
        private static ResourceManager _Instance = null;
        //资源管理根目录
        private static string bundleResPath = "Assets/BundleRes";
        private static string[] editorResEx = { "prefab", "png", "jpg", "txt", "mat", "mp3", "wav", "asset", "controller", "exr" };

        private int timeId = -1;
        public ResourceManager()
        {
        }
        public static ResourceManager Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new ResourceManager();
                return _Instance;
            }
        }
        #region 所有资源相关
        private SpriteAtlasData GetAtlasData(string atlasPath)
        {
            if (!string.IsNullOrEmpty(atlasPath) && m_AtlasDic != null && m_AtlasDic.ContainsKey(atlasPath))
                return m_AtlasDic[atlasPath];
            return null;
        }
        private void AddAtlasData(string atlasPath, SpriteAtlasData atlasData)
        {
            if (!string.IsNullOrEmpty(atlasPath) && (null != atlasData) && m_AtlasDic != null)
                m_AtlasDic[atlasPath] = atlasData;
        }
        private void RemoveAtlasData(string atlasPath)
        {
            if (!string.IsNullOrEmpty(atlasPath) && m_AtlasDic != null && m_AtlasDic.ContainsKey(atlasPath))
                m_AtlasDic.Remove(atlasPath);
        }
        /// <summary>
        /// Calling this again replaces the dictionary and drops every cached atlas without calling
        /// Dispose on it.
        /// </summary>
        public void InitManifest()
        {
            m_AtlasDic = new Dictionary<string, SpriteAtlasData>();
            AddTimeListener();
        }
        /// <summary>
        /// resourceLoad
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns></returns>
        public Sprite ResourceLoad(string path)
        {
            if (path != null && path != string.Empty)
            {
                return AssetFrame.ResManager.Instance.LoadAsset(path);
            }
            return null;
        }
        /// <summary>
        ///          Resources加载所有
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Sprite[] ResourceLoadAll(string path)
        {
            if (path != null && path != string.Empty)
            {
                return AssetFrame.ResManager.Instance.LoadAllAsset(path);
            }
            return null;
        }
        /// <summary>
        /// 加载单张图片
        /// </summary>
        /// <param name="resPath"></param>
        /// <param name="spriteName"></param>
        /// <returns></returns>
        public Sprite ResourceLoadSprite(string resPath, string spriteName)
        {
            Sprite reSprite = null;
            if (!string.IsNullOrEmpty(resPath))
            {
                // Without a sprite name the path is loaded as a single sprite and the atlas cache
                // is bypassed.
                if (!string.IsNullOrEmpty(spriteName))
                {
                    // On a cache miss every sprite under the path is loaded, and the result is
                    // cached only when at least one sprite came back, so an empty or failed load
                    // is retried on the next call.
                    SpriteAtlasData atlasData = GetAtlasData(resPath);
                    if (atlasData == null)
                    {
                        Sprite[] curSprites = ResourceLoadAll(resPath);
                        if (curSprites != null && curSprites.Length > 0)
                        {
                            atlasData = new SpriteAtlasData(resPath, curSprites);
                            AddAtlasData(resPath, atlasData);
                        }
                    }
                    // A name missing from the atlas yields null, though the lookup still refreshes
                    // the atlas's last-use time.
                    if (atlasData != null)
                        reSprite = atlasData.GetOneSprite(spriteName);
                }
                else
                    reSprite = ResourceLoad(resPath);
            }
            return reSprite;
        }
        /// <summary>
        /// WWW下载音频
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public IEnumerator WWWLoadAudioClip(string path, Action<string, AudioClip> call)
        {
            // Must run through StartCoroutine; the yield resumes once the WWW request finishes,
            // whether it succeeded or not.
            WWW msource = new WWW(path);
            yield return msource;

            if (msource != null)
            {
                // A clip that fails to load reaches the callback as null.
                AudioClip clip = null;
                try
                {
                    // The two flags request a 3D clip and a streaming clip.
                    clip = msource.GetAudioClip(true, true);
                }
                catch
                { }
                if (call != null)
                    call(path, clip);
            }
            else
            {
                if (call != null)
                    call(path, null);
            }
        }
        #region 资源释放
        public void UnLoadAssets()
        {
            if (timeId >= 0)
            {
            }
            // Eviction runs before the forced collection, so sprites released from the cache can
            // be reclaimed by Resources.UnloadUnusedAssets.
            UnLoadResources();
            AddTimeListener();
        }
        private void UnLoadResources()
        {
            UnloadSpriteAtlas();
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }

        private void AddTimeListener()
        {
            if (timeId >= 0)
            {
            }
        }
        /// <summary>
        /// Timer callback that acts only for the id held in timeId, and only when that id is
        /// non-negative.
        /// </summary>
        private void CheckUseByTime(int id, int time)
        {
            if (timeId < 0)
                return;
            if (timeId != id)
                return;

            UnLoadResources();
        }
        /// <summary>
        /// 只管理大的图集
        /// </summary>
        private void UnloadSpriteAtlas()
        {
            if (m_AtlasDic != null)
            {
                if (m_AtlasDic.Count > 0)
                {
                    int count = m_AtlasDic.Count;
                    if (count > atlasMaxCount)
                    {
                        // Example: 13 cached atlases are copied and sorted by LastTime ascending,
                        // so the loop runs 13 - 10 = 3 times and disposes the three least recently
                        // used, leaving 10. Iterating a copy lets entries be removed from the
                        // dictionary inside the loop.
                        List<SpriteAtlasData> atlasDataList = new List<SpriteAtlasData>(m_AtlasDic.Values);
                        atlasDataList.Sort((SpriteAtlasData a, SpriteAtlasData b) =>
                        {
                            return a.LastTime.CompareTo(b.LastTime);
                        });
                        for (int i = 0; i < (atlasDataList.Count - atlasMaxCount); i++)
                        {
                            SpriteAtlasData atlasData = atlasDataList[i];
                            string atlasPath = atlasData.AtlasPath;
                            atlasData.Dispose();
                            RemoveAtlasData(atlasPath);
                        }
                    }
                    else
                    {
                        // At or under the limit, any atlas unused for more than 300 seconds of
                        // real time is disposed. Keys are copied first because the dictionary is
                        // modified while looping.
                        List<string> atlasKeyList = new List<string>(m_AtlasDic.Keys);
                        string key = string.Empty;
                        SpriteAtlasData atlasData = null;
                        for (int i = 0; i < atlasKeyList.Count; i++)
                        {
                            key = atlasKeyList[i];
                            atlasData = GetAtlasData(key);
                            if (atlasData != null)
                            {
                                if (Time.realtimeSinceStartup - atlasData.LastTime > 300)
                                {
                                    atlasData.Dispose();
                                    RemoveAtlasData(key);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
        #region 本地一些资源
        #endregion
    }
}
