/*
 * Base of objects kept as JSON files named <JsonPrefix>_<JsonID>.txt, with hooks run before
 * serializing and after deserializing.
 */
using Newtonsoft.Json;

public abstract class JsonSerializable
{
    [JsonIgnore]
    public abstract string JsonPrefix { get; }

    public int JsonID;

    public virtual void BeforeSerialize()
    {
    }

    public virtual void AfterDeserialize()
    {
    }
}
