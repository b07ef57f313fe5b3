using Newtonsoft.Json;
using SensorHub.Servers.JsonFormat;

namespace SensorHub.Lamp
{
    /// <summary>
    /// Platform config request with the lamp-specific item set.
    /// </summary>
    class LampConfigJson : ConfigJson
    {
        private LampConfigItemsJson t;

        public LampConfigItemsJson configItems { get => t; set => t = value; }
    }
}
