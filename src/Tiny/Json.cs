#region Using Directives

using System;


#endregion

namespace Tiny {
    /// <summary>
    /// The Json class contains
    /// 1.) a Decode(valueStr) method for decoding .Net objects from a JSON encoded string.
    /// 2.) an Encode(someObject) method for encoding .Net objects to JSON encoded strings.
    /// </summary>
    public static class Json
    {
        public const string Version = "1.0";


        /// <summary>
        /// Decodes a JSON encoded string into an object of the given type.
        /// </summary>
        public static T Decode<T>(string json)
        {
            // Null or empty text gives default(T), which is null for classes.
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            var jsonObject = JsonParser.ParseValue(json);
            if (jsonObject == null)
            {
                return default(T);
            }
            return JsonMapper.DecodeJsonObject<T>(jsonObject);
        }


        /// <summary>
        /// Encodes a C# object into its JSON (javascript object notation) string representation
        /// </summary>
        /// <param name="value">.NET object to encode as a JSON encoded string</param>
        /// <param name="pretty">Encode with nice scroll view friendly formatting</param>
        /// <returns></returns>
        public static string Encode(object value, bool pretty=false)
        {
            var jsonbuilder = new JsonBuilder(pretty);
            JsonMapper.EncodeValue(value, jsonbuilder);
            return jsonbuilder.ToString();
        }

        /// <summary>
        /// Every non-primitive type counts as nullable, including structs such as DateTime and
        /// decimal.
        /// </summary>
        public static bool IsNullable(this Type type)
        {
            // if it wraps a Nullable class version  then it is a nullable type
            if (Nullable.GetUnderlyingType(type) != null)
                return true;

            // otherwise it is nullable unless it is a primitive type such as: int, float, bool, char ..
            return !type.IsPrimitive;
        }

        /// <summary>
        /// Determines whether this instance is numeric type.
        /// Note: Enum type are numeric but will be return false.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static bool IsNumeric(this Type type)
        {
            // if it is a numeric Enum return false
            if (type.IsEnum)
            {
                return false;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return true;
                case TypeCode.Object:
                    Type underlyingNullableType = Nullable.GetUnderlyingType(type);
                    return underlyingNullableType != null && IsNumeric(underlyingNullableType);
            }
            return false;
        }
    }


}
