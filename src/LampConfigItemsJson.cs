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
        public string acqStart { get; set; }

        /// <summary>
        ///间隔
        /// </summary>
        public short interval { get; set; }
        /// <summary>
        /// 次数
        /// </summary>
        public short times { get; set; }
        /// <summary>
        /// 重复	
        /// </summary>
        public short repeat { get; set; }
        /// <summary>
        /// 阈值
        /// </summary>
        public float thresh { get; set; }

        /// <summary>
        /// 通道一开启时间
        /// </summary>
        public string Channel1TurnOnTime { get; set; }

        /// <summary>
        /// 通道一关闭时间
        /// </summary>
        public string Channel1TurnOffTime { get; set; }

        /// <summary>
        /// 通道二开启时间
        /// </summary>
        public string Channel2TurnOnTime { get; set; }

        /// <summary>
        /// 通道二关闭时间
        /// </summary>
        public string Channel2TurnOffTime { get; set; }

        /// <summary>
        /// 远程控制
        /// </summary>
        public string RemoteControl { get; set; }

        /// <summary>
        /// 设置亮度
        /// </summary>
        public short SetBrightness { get; set; }
    }
}
