// Stand-in for the Azure IoT Hub SDK's Microsoft.Azure.Devices.Shared (not served): a device twin
// and its JSON property collections (tags, reported properties), as DwxIoTHubDevice uses them.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Azure.Devices.Shared
{
    public class Twin
    {
        public TwinCollection Tags { get; set; } = new TwinCollection();

        public string ETag { get; set; }
    }

    public class TwinCollection
    {
        private readonly JObject _properties;

        public TwinCollection()
        {
            _properties = new JObject();
        }

        /// <summary>Reads a JSON object; date strings stay strings, as they were reported.</summary>
        public TwinCollection(string twinJson)
        {
            _properties = JObject.Load(new JsonTextReader(new StringReader(twinJson)) { DateParseHandling = DateParseHandling.None });
        }

        /// <summary>A property's JSON value (null when absent); a value set is stored as JSON.</summary>
        public dynamic this[string propertyName]
        {
            get { return _properties[propertyName]; }
            set { _properties[propertyName] = (object)value == null ? JValue.CreateNull() : JToken.FromObject((object)value); }
        }

        public bool Contains(string propertyName)
        {
            return _properties.ContainsKey(propertyName);
        }

        /// <summary>Applies a patch as the hub does: a null value removes the property, an object merges into an object.</summary>
        public void Merge(TwinCollection patch)
        {
            Merge(_properties, patch._properties);
        }

        public string ToJson()
        {
            return _properties.ToString(Formatting.None);
        }

        private static void Merge(JObject target, JObject patch)
        {
            foreach (var property in patch.Properties())
            {
                if (property.Value.Type == JTokenType.Null)
                {
                    target.Remove(property.Name);
                }
                else if (property.Value is JObject patchObject && target[property.Name] is JObject targetObject)
                {
                    Merge(targetObject, patchObject);
                }
                else
                {
                    target[property.Name] = property.Value.DeepClone();
                }
            }
        }
    }
}
