// Part of the stand-in for the Unity engine: JsonUtility, on Newtonsoft.Json with a contract that takes exactly
// the fields Unity serializes (public or [SerializeField], not static/readonly/[NonSerialized], of serializable
// types). A field holding a UnityEngine.Object reference is written as {"instanceID":N} and read back to the live
// object of that instance id (null for 0 or an id no live object has). Enums are numbers, unknown members ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Serialization;

namespace UnityEngine;

/// <summary>
/// All three entry points share one settings object. Its contract resolver takes fields from
/// UnitySerializer.Fields, routes Object-typed fields and element types through InstanceRef, and
/// swaps null for empty values via EmptyForNull. It also adds a write-only alias property for each
/// FormerlySerializedAs name.
/// </summary>
public static class JsonUtility
{
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ContractResolver = new UnityContractResolver(),
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        MissingMemberHandling = MissingMemberHandling.Ignore,
    };

    /// <summary>
    /// Unity's JsonUtility handles only objects at the top level. This stub instead hands an array
    /// or primitive straight to Newtonsoft.Json, which writes it as a plain JSON array or value.
    /// </summary>
    public static string ToJson(object obj, bool prettyPrint = false)
    {
        if (obj == null) return "";
        var sw = new StringWriter();
        using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
            JsonSerializer.Create(settings).Serialize(w, obj);
        return sw.ToString();
    }

    public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
    public static object FromJson(string json, Type type)
    {
        if (typeof(Object).IsAssignableFrom(type))
            throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
        return string.IsNullOrEmpty(json) ? (type.IsValueType ? Activator.CreateInstance(type) : null) : JsonConvert.DeserializeObject(json, type, settings);
    }

    public static void FromJsonOverwrite(string json, object objectToOverwrite)
    {
        if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }

    sealed class UnityContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type type) =>
            UnitySerializer.Fields(type).Cast<MemberInfo>().ToList();

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var list = base.CreateProperties(type, MemberSerialization.Fields);
            foreach (var p in list.ToArray())
            {
                p.Readable = p.Writable = true;
                if (typeof(Object).IsAssignableFrom(p.PropertyType)) p.Converter = InstanceRef.Instance;
                else if (typeof(Object).IsAssignableFrom(UnitySerializer.ElementType(p.PropertyType) ?? typeof(void))) p.ItemConverter = InstanceRef.Instance;
                if (UnitySerializer.Empty(p.PropertyType) != null) p.ValueProvider = new EmptyForNull(p.ValueProvider, p.PropertyType);
                var field = type.GetField(p.UnderlyingName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? UnitySerializer.Fields(type).First(f => f.Name == p.UnderlyingName);
                foreach (var old in field.GetCustomAttributes<FormerlySerializedAsAttribute>())
                {
                    var alias = CreateProperty(field, MemberSerialization.Fields);
                    alias.PropertyName = old.oldName; alias.Readable = false; alias.Writable = true;
                    if (list.All(x => x.PropertyName != old.oldName)) list.Add(alias);
                }
            }
            return list;
        }
    }

    sealed class InstanceRef : JsonConverter
    {
        public static readonly InstanceRef Instance = new();
        public override bool CanConvert(Type type) => typeof(Object).IsAssignableFrom(type);
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("instanceID");
            writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
            writer.WriteEndObject();
        }
        public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer serializer)
        {
            var o = JToken.Load(reader) is JObject j ? Object.FindById((int?)j["instanceID"] ?? 0) : null;
            return type.IsInstanceOfType(o) ? o : null;
        }
    }

    // Unity never writes null for a string, array or list: it writes it empty.
    sealed class EmptyForNull(IValueProvider inner, Type type) : IValueProvider
    {
        public object GetValue(object target) => inner.GetValue(target) ?? UnitySerializer.Empty(type);
        public void SetValue(object target, object value) => inner.SetValue(target, value);
    }
}
