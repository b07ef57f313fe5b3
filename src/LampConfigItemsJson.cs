using Newtonsoft.Json;
using SensorHub.Servers.JsonFormat;

namespace SensorHub.Lamp
{
    /// <summary>
    /// Configuration items from the platform; strings are null and numbers 0 when a key is absent,
    /// which the encoder treats as "not set".
    /// </summary>
    public class LampConfigItemsJson
    {
        /// <summary>
        ///开始采集
        /// </summary>
        private string i;
        public string acqStart { get => i; set => i = value; }

        private short j;
        /// <summary>
        ///间隔
        /// </summary>
        public short interval { get => j; set => j = value; }
        private short k;
        /// <summary>
        /// 次数
        /// </summary>
        public short times { get => k; set => k = value; }
        private short l;
        /// <summary>
        /// 重复	
        /// </summary>
        public short repeat { get => l; set => l = value; }
        private float m;
        /// <summary>
        /// 阈值
        /// </summary>
        public float thresh { get => m; set => m = value; }

        private string n;
        /// <summary>
        /// 通道一开启时间
        /// </summary>
        public string Channel1TurnOnTime { get => n; set => n = value; }

        private string o;
        /// <summary>
        /// 通道一关闭时间
        /// </summary>
        public string Channel1TurnOffTime { get => o; set => o = value; }

        private string p;
        /// <summary>
        /// 通道二开启时间
        /// </summary>
        public string Channel2TurnOnTime { get => p; set => p = value; }

        private string q;
        /// <summary>
        /// 通道二关闭时间
        /// </summary>
        public string Channel2TurnOffTime { get => q; set => q = value; }

        private string r;
        /// <summary>
        /// 远程控制
        /// </summary>
        public string RemoteControl { get => r; set => r = value; }

        private short s;
        /// <summary>
        /// 设置亮度
        /// </summary>
        public short SetBrightness { get => s; set => s = value; }
    }
}
