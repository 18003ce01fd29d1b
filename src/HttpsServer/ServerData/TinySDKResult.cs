using System.Collections.Generic;

namespace HttpsServer.ServerData
{
    /// <summary>
    /// LitJson matches JSON keys to these field names exactly, so their spelling and casing must
    /// stay as they are.
    /// </summary>
    public class CashDogInfo
    {
        /// <summary>
        /// 现金狗数量
        /// </summary>
        public int cashDogCount;
        /// <summary>
        ///每个现金狗收益
        /// </summary>
        public int cashDogPerBonus;
        /// <summary>
        /// 欢乐现金狗
        /// </summary>
        public int happinessDogCount;
        /// <summary>
        /// 健康现金狗
        /// </summary>
        public int healthyDogCount;
        /// <summary>
        /// 繁荣现金狗
        /// </summary>
        public int prosperousdOGCount;
        /// <summary>
        /// 幸运现金狗
        /// </summary>
        public int luckDogCount;
        /// <summary>
        /// 官方现金狗
        /// </summary>
        public int officialDOGCount;
    }

    public class CashTodayDataInfo
    {
        /// <summary>
        /// Starts as an empty list, so a reply without data leaves Count at 0 rather than null.
        /// </summary>
        public List<CashTodayData> data = new List<CashTodayData>();

    }

    /// <summary>
    /// time is an int, which can hold a timestamp in seconds but not in milliseconds.
    /// </summary>
    public class CashTodayData
    {
        /// <summary>
        /// 昵称
        /// </summary>
        public string nic;
        /// <summary>
        /// 头像
        /// </summary>
        public string ava;
        /// <summary>
        /// 任务个数
        /// </summary>
        public int num;
        /// <summary>
        /// 金额
        /// </summary>
        public int money;
        /// <summary>
        /// 现金提现时间戳
        /// </summary>
        public int time;
    }

    public class CashTodayDataInfoReal
    {
        public List<CashTodayDataReal> data = new List<CashTodayDataReal>();

    }

    /// <summary>
    /// Every field is a string, including num and amount, so callers must parse them before doing
    /// arithmetic.
    /// </summary>
    public class CashTodayDataReal
    {
        /// <summary>
        /// 用户tuid
        /// </summary>
        public string tuid;
        /// <summary>
        /// 任务个数
        /// </summary>
        public string num;
        /// <summary>
        /// 金额
        /// </summary>
        public string amount;
        /// <summary>
        /// 昵称
        /// </summary>
        public string nickname;
        /// <summary>
        /// 头像链接
        /// </summary>
        public string headimgurl;
        /// <summary>
        /// 新头像链接
        /// </summary>
        public string avatar;
    }

    public class CoinRecordServerInfo
    {
        /// <summary>
        /// code and message make up the envelope. Unlike the lists above, data has no initializer,
        /// so it stays null when the key is missing.
        /// </summary>
        public int code;
        public string message;
        public List<CoinRecordInfo> data;
    }

    public class CoinRecordInfo
    {
        public int app;
        public int coin;     //获得或者减少的金币数量
        public int id;       //id
        public CoinRecordData task;        //金币对应的任务
        public int task_id;      //任务ID
        public int tuid;     //这个任务是否包含该用户
        public int update_time;
    }

    public class CoinRecordData
    {
        public int app;
        public int coin;     //获得或者减少的金币数量
        public int create_time;
        public int daily_limit;
        public string data;
        public string description;     //任务描述
        public int end_usable;
        public int first_online;
        public string icon;        //任务图标
        public int id;       //id
        public int interval;     //上线时间间隔
        public int key;      //标示前台
        public string name;        //任务名称
        public int overall_daily_limit;        //任务总上限
        public int sort;
        public int start_usable;
        public int status;       //任务状态 0冻结 1正在进行中 2已过期
        public int type;     //1特殊任务（已经不用的)
        public int uid;      //上传者
        public int update_time;
        public string url;        //跳转链接
    }

    /// <summary>
    /// Same code, message and data envelope as CoinRecordServerInfo, and data is likewise null when
    /// the key is absent.
    /// </summary>
    public class InviteFatherInfo
    {
        public int code;
        public string message;
        public List<InviteFatherInfoData> data;
    }

    public class InviteFatherInfoData
    {
        public string token;
        public string imei;
        public string nickname;
        public string avatar;
        public int income;      // 贡献的任务章数
    }
}
