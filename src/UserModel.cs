using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's base info (Singleton in SceneDev), saved per user.
/// </summary>
public class UserModel : Singleton<UserModel>
{
    private const string BaseInfoKey = "BaseInfo";
    private BaseInfo m_BaseInfo;

    public BaseInfo GetBaseInfo()
    {
        if (m_BaseInfo == null)
        {
            string json = RrPlayerPrefs.GetString(BaseInfoKey, string.Empty);
            m_BaseInfo = string.IsNullOrEmpty(json) ? new BaseInfo() : JsonMapper.ToObject<BaseInfo>(json);
        }
        return m_BaseInfo;
    }

    public void SetBaseInfo(BaseInfo info)
    {
        m_BaseInfo = info;
        RrPlayerPrefs.SetString(BaseInfoKey, JsonMapper.ToJson(info));
    }
}

public class BaseInfo
{
    /// <summary>True until the player's first sign-in.</summary>
    public bool IsFirstSign = true;

    /// <summary>Guide id to the step it reached.</summary>
    public Dictionary<string, int> GuideKeys = new Dictionary<string, int>();

    /// <summary>The step the guide reached, -1 for a guide not yet done.</summary>
    public int GetGuideKey(int id)
    {
        int step;
        return GuideKeys.TryGetValue(id.ToString(), out step) ? step : -1;
    }
}
