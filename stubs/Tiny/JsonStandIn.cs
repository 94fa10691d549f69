// Stands in for the Tiny JSON library's parser, mapper and builder (called by src/Tiny/Json.cs);
// Newtonsoft.Json does the work, on public fields and properties alike.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tiny
{
    public static class JsonParser
    {
        /// <summary>
        /// The parsed value, or null for JSON null and for text that is not JSON.
        /// </summary>
        public static object ParseValue(string json)
        {
            try
            {
                var token = JsonConvert.DeserializeObject<JToken>(json, JsonMapper.Settings);
                return token == null || token.Type == JTokenType.Null ? null : token;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public static class JsonMapper
    {
        /// <summary>
        /// Strings stay strings until a model asks for a date; decoded lists replace those a
        /// constructor set (GameInfo starts with GameController's list).
        /// </summary>
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        static readonly JsonSerializer _Serializer = JsonSerializer.Create(Settings);

        /// <summary>
        /// Default of T when the value does not fit T.
        /// </summary>
        public static T DecodeJsonObject<T>(object jsonObj)
        {
            try
            {
                return ((JToken)jsonObj).ToObject<T>(_Serializer);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }

        public static void EncodeValue(object value, JsonBuilder builder)
        {
            _Serializer.Serialize(builder.Writer, value);
        }
    }

    public class JsonBuilder
    {
        readonly StringWriter _Text = new StringWriter(CultureInfo.InvariantCulture);

        internal readonly JsonTextWriter Writer;

        public JsonBuilder(bool pretty)
        {
            Writer = new JsonTextWriter(_Text) { Formatting = pretty ? Formatting.Indented : Formatting.None };
        }

        public override string ToString()
        {
            Writer.Flush();
            return _Text.ToString();
        }
    }
}
