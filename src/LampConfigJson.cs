/*
 * Adds the lamp configuration items to the shared configuration message.
 */
using Newtonsoft.Json;
using SensorHub.Servers.JsonFormat;

namespace SensorHub.Lamp
{
    class LampConfigJson : ConfigJson
    {
        public LampConfigItemsJson configItems { get; set; }
    }
}
