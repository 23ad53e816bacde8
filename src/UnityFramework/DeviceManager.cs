/*
 * A lazy singleton. It reads network reachability from Unity on every access, records the device
 * model and OS once at creation, and reports a fixed 1280x720 design resolution. CheckNetworkStage
 * compares the current type with the one seen at creation or at the last check, and broadcasts the
 * old and new types when they differ. Nothing here polls, so callers must call it repeatedly.
 */
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 设备管理器：网络类型、设计分辨率、设备信息
    /// </summary>
    public class DeviceManager : ISingleton
    {
        private static DeviceManager _instance;
        private ENETWORKTYPE _lastStage;

        private DeviceManager()
        {
        }

        public static DeviceManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DeviceManager();
                    _instance.OnSingletonInit();
                }
                return _instance;
            }
        }

        public void OnSingletonInit()
        {
            // Seeding _lastStage here means the first CheckNetworkStage broadcasts only a real
            // change, not the starting state.
            _lastStage = NetworkStage;
            CurrentDevice = new DeviceInfo();
            CurrentDevice.Model = SystemInfo.deviceModel;
            // Brand is the model's first space-separated word: "A B" gives "A", and a model
            // without spaces is its own brand.
            CurrentDevice.Brand = CurrentDevice.Model.Split(' ')[0];
            CurrentDevice.OSVersion = SystemInfo.operatingSystem;
        }

        public class DeviceInfo
        {
            public string Brand;
            public string Model;
            public string OSVersion;
        }

        public DeviceInfo CurrentDevice { get; private set; }

        /// <summary>
        /// 当前网络类型
        /// </summary>
        public ENETWORKTYPE NetworkStage
        {
            get
            {
                // Unity's local-area reachability is reported as WIFI, carrier data as Mobile, and
                // anything else as None.
                switch (Application.internetReachability)
                {
                    case NetworkReachability.ReachableViaLocalAreaNetwork:
                        return ENETWORKTYPE.WIFI;
                    case NetworkReachability.ReachableViaCarrierDataNetwork:
                        return ENETWORKTYPE.Mobile;
                    default:
                        return ENETWORKTYPE.None;
                }
            }
        }

        /// <summary>
        /// 设计分辨率（16:9）
        /// </summary>
        public int ScreenWidth
        {
            get { return 1280; }
        }

        public int ScreenHeight
        {
            get { return 720; }
        }

        /// <summary>
        /// 网络类型与上次检查时不同则广播 BroadcastCmd.NetWorkTypeChanged (旧, 新)
        /// </summary>
        public void CheckNetworkStage()
        {
            ENETWORKTYPE stage = NetworkStage;
            if (stage != _lastStage)
            {
                // The old value is set aside so that _lastStage is updated before listeners run; a
                // listener that calls CheckNetworkStage again sees no change.
                ENETWORKTYPE lastStage = _lastStage;
                _lastStage = stage;
                BroadcastManager.Broadcast<ENETWORKTYPE, ENETWORKTYPE>((ushort)BroadcastCmd.NetWorkTypeChanged, lastStage, stage);
            }
        }

        public void Log()
        {
            Debug.Log("Device: " + CurrentDevice.Model + " " + CurrentDevice.OSVersion + " Screen: " + Screen.width + "x" + Screen.height + " Network: " + NetworkStage);
        }
    }
}
