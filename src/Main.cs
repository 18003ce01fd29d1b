/*
 * Boot object kept across scenes that fetches server time, then the player's special dog data, and
 * loads SceneDev only when that data arrives successfully. GetServeTime waits one second, asks the
 * SDK for user info, and calls RequestTime at once and again two seconds later. m_TimeState lets
 * only the first time reply, or a local-time fallback after retries, trigger LoadScene.
 * CompleteSuccess then sets the user key, checks task status for the one-time login reward, loads
 * PlayerData and stores the parsed dog data. Each network handler unregisters itself when it runs.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using HttpsServer.ServerData;
using GameFramework;
using System.Collections.Generic;
using AzhaoJson;

public class Main : MonoBehaviour
{
    public static Main Instance;
    private int m_TimeId;
    private bool m_IsHttpOk;
    /// <summary>
    /// Keeps the first-login reward request to at most one per Main instance.
    /// </summary>
    private bool m_isGetOnceReward = false;


    /// <summary>
    /// 0等待 1，2 找到的时间，3开始执行请求 4获取时间失败
    /// </summary>
    private int m_TimeState = 0;

    private void Awake()
    {
        m_isGetOnceReward = false;
        DontDestroyOnLoad(gameObject);
        Instance = this;
        NetManager.Instance.OnInitNetManager();
        // Registered here but only triggered by LoadScene after the server time step completes.
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.UserServer_GetSpecialDogInfoSelf, CompleteSuccess, CompleteFailed);
        m_IsHttpOk = true;
        StartCoroutine(GetServeTime());

    }
    private void CompleteFailed(string obj)
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_GetSpecialDogInfoSelf, CompleteSuccess, CompleteFailed);
        TinySDK.GlobalStaticData.SpecialDogData = null;
    }
    private void CompleteSuccess(string obj)
    {
        string userId = NetManager.Instance.RequestServer.UserServer_GetUserMobile();
        if (!string.IsNullOrEmpty(userId))
        {
            GamePath.SetUserKey(userId);
            RrPlayerPrefs.SetUserKey(userId);
        }
        RemoveCountTime();
        GetTaskStatusAndGetLoginReward();
        PlayerData.AllLoad();

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_GetSpecialDogInfoSelf, CompleteSuccess, CompleteFailed);
        SpecialDogData specialDogData = JsonMapper.ToObject<SpecialDogData>(obj);
        TinySDK.GlobalStaticData.SpecialDogData = specialDogData;
        LoadingManagerExtension.ExecuteLoading(this, SceneEnums.SceneID.SceneDev);
    }
    public IEnumerator  GetServeTime()
    {
        yield return new WaitForSeconds(1);//等待sdk加载初始化
        
        TinySDK.TinySDKMgr.RequestUserInfo();
        if (!m_IsHttpOk)
        {
            yield return null;
        }
        else
        {
            RequestTime();
            // The first call sends the request; the delayed one checks whether a reply arrived in
            // the meantime.
            Invoke("RequestTime",2);
        }
       
    }
    #region 请求服务器时间
    void LoadScene()
    {
        NetManager.Instance.RequestServer.UserServer_GetSpecialDogInfoSelf();
    }

    private void GetTaskStatusAndGetLoginReward()
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskStatusInfos, TaskStatusSuccess, TaskStatusFailed);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetTaskStatusInfos, TaskStatusSuccess, TaskStatusFailed);
        NetManager.Instance.RequestServer.TaskServer_GetTaskStatusInfos();
    }

    private void TaskStatusSuccess(string jsonData)
    {
        string taskId = "1698";
        TaskStatusServerInfo taskStatusInfo = Json.ToObject<TaskStatusServerInfo>(jsonData);
        // Starts true, so a null response or a null data list grants no reward. It becomes false
        // only for an empty list, or for an entry with this task id whose num is not "1" and whose
        // status is 0, which also ends the loop. Example: a list holding another task and then
        // this task with num "0" and status 0 leads to FirstLoginReward.
        bool isHasOnceTask = true;
        if (taskStatusInfo != null && taskStatusInfo.data != null)
        {
            var list = taskStatusInfo.data;
            if (list.Count > 0)
            {

                for (int i = 0; i < list.Count; i++)
                {
                    TaskStatusData data = list[i];
                    if (data != null)
                    {
                        if (data.task_id == taskId)
                        {
                            if (data.num != "1")
                            {
                                if (data.status == 0)
                                {
                                    isHasOnceTask = false;
                                    break;
                                }
                                else
                                {
                                    isHasOnceTask = true;
 
                                }
                            }
                        }
                        else
                        {
                            isHasOnceTask = true;
                        }
                    }
                }
            }
            else
            {
                isHasOnceTask = false;
            }
        }
        if (!isHasOnceTask)
        {
            FirstLoginReward(taskId);
        }
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskStatusInfos, TaskStatusSuccess, TaskStatusFailed);
    }
    private void TaskStatusFailed(string msg)
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskStatusInfos, TaskStatusSuccess, TaskStatusFailed);
    }

    /// <summary>
    /// 首登有礼
    /// </summary>
    private void FirstLoginReward(string taskId)
    {
        if (!m_isGetOnceReward)
        {
            m_isGetOnceReward = true;
            NetManager.Instance.RequestServer.TaskServer_GetRewardNormal(taskId);
        }

    }

    /// <summary>
    /// Retry schedule: state 0 becomes 3 and the request is sent. If no reply has come when the
    /// two-second call runs, state 3 becomes 4, the request is sent again and one more call is
    /// scheduled. That call finds 4 and falls back to local time through GetTimeFailed. Once a
    /// reply sets 1 or 2, later calls return without sending.
    /// </summary>
    void  RequestTime()
    {
      if(m_TimeState==1&& m_TimeState == 2)
        {
            return;
        }
      if(m_TimeState==4)
        {
            GetTimeFailed(null);
            return;
        }
        if(m_TimeState==3)
        {
            m_TimeState = 4;
            Invoke("RequestTime", 2);
        }
        if (m_TimeState == 1 || m_TimeState == 2)
        {
            return;
        }
        
        if(m_TimeState!=4)
        {
            m_TimeState = 3;
        }
        
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_ServerNowTimestamp, GetTimeSuccess, GetTimeFailed);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.UserServer_ServerNowTimestamp, GetTimeSuccess, GetTimeFailed);
        NetManager.Instance.RequestServer.UserServer_ServerNowTimestamp();


    }
    private void GetTimeSuccess(string info)
    {
        if (m_TimeState == 1 || m_TimeState == 2)
        {
            return;
        }
        // Setting 1 first makes any later reply or retry a no-op.
        m_TimeState =1;
        SuccessResultInfo result = Json.ToObject<SuccessResultInfo>(info);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_ServerNowTimestamp, GetTimeSuccess, GetTimeFailed);
        double nowTime = 0;
        // The server value is taken as seconds and turned into milliseconds, so "12" becomes
        // 12000; an unparsable value leaves 0.
        double.TryParse(result.data, out nowTime);
        nowTime *= 1000;
        TimeManager.SetRequestTime(nowTime);
        LoadScene();
    }
    private void GetTimeFailed(string info)
    {

        if (m_TimeState == 1 || m_TimeState == 2)
        {
            return;
        }
        m_TimeState = 2;
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_ServerNowTimestamp, GetTimeSuccess, GetTimeFailed);
        // 服务器异常获取本地时间
        double nowTime = TimeManager.GetNowTime();
        TimeManager.SetRequestTime(nowTime);
        LoadScene();
    }

    private void StartCountDown(int downTime)
    {
        TimeManager.CompleteHandler complete = (int id) =>
        {
            LoadScene();
            RemoveCountTime();
        };
        // Any running countdown is cleared first; when this one ends it loads the scene and clears
        // its own id.
        RemoveCountTime();
        m_TimeId = TimeManager.SetCountDown(downTime, complete, null);
    }
    private void RemoveCountTime()
    {
        // 0 means no countdown is active.
        if (m_TimeId != 0)
        {
            TimeManager.RemoveTime(m_TimeId);
        }
        m_TimeId = 0;
    }
    #endregion
}
