// Stand-in for the JsonFx 1.x writer (JsonFx.Json.JsonWriter): writes public fields and properties, leaving out a
// member whose value equals its [DefaultValue], as JsonFx 1.x does; the writing is handed on to Newtonsoft.Json.
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    public class JsonWriter : IDisposable
    {
        private readonly TextWriter _output;

        public JsonWriter(StringBuilder output)
            : this(new StringWriter(output))
        {
        }

        public JsonWriter(TextWriter output)
        {
            _output = output;
        }

        public void Write(object value)
        {
            JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new DefaultValueResolver() });
            serializer.Serialize(_output, value);
            _output.Flush();
        }

        public void Dispose()
        {
            _output.Flush();
        }

        private class DefaultValueResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                DefaultValueAttribute defaultValue = member.GetCustomAttribute<DefaultValueAttribute>();
                if (defaultValue != null)
                {
                    property.ShouldSerialize = instance => !Equals(property.ValueProvider.GetValue(instance), defaultValue.Value);
                }
                return property;
            }
        }
    }
}
