/*
 * Complete scan settings: the base fields plus an isActive flag, serialized under that key.
 */
using Newtonsoft.Json;

namespace AI.Enterprise.BlackBox.Contracts
{
    public class BlackBoxSettingsModel : BlackBoxSettingsBaseModel
    {
        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        public BlackBoxSettingsModel() : base()
        {
        }
    }
}
