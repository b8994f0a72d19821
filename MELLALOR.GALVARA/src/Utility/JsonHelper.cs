/*
 * Wraps Newtonsoft.Json to write objects to a file or a string and to read them back, with each
 * call choosing whether .NET type names are embedded through TypeNameHandling.All. File writing
 * uses two cached JsonSerializer instances that skip null members and write simple assembly names.
 * String writing and all reading use two cached settings objects that set only the type-name
 * handling. The two serializers and the two settings objects are built once and shared by every
 * call.
 */
using Newtonsoft.Json;
using System.IO;

namespace MELLALOR.GALVARA.Utility
{

    public static class JsonHelper
    {
        private static readonly JsonSerializer _serializerWithTypeNameHandling = JsonSerializerWithTypeNames();
        private static readonly JsonSerializer _serializer = JsonSerializerWithOutTypeNames();

        private static readonly JsonSerializerSettings _deserializeSettingsWithTypeNameHandling = DeserializeSettingsWithTypeNameHandling();
        private static readonly JsonSerializerSettings _deserializeSettings = DeserializeSettings();


        /// <summary>
        /// obj must not be null, because GetType is called on it to get the runtime type.
        /// </summary>
        public static void ToJson<T>(this T obj, string filePath, bool withTypeNameHandling)
        {
            // StreamWriter(filePath) replaces any existing file at that path.
            using (StreamWriter wr = new StreamWriter(filePath))
                using (JsonWriter writer = new JsonTextWriter(wr))
            {
                if (withTypeNameHandling)
                    _serializerWithTypeNameHandling.Serialize(writer, obj, obj.GetType());
                else
                    _serializer.Serialize(writer, obj, obj.GetType());
            }
        }

        public static string ToJsonText<T>(this T obj, bool withTypeNameHandling)
        {
            // Unlike ToJson, these settings keep the default null handling, so null members are
            // written as null.
            if (withTypeNameHandling)
                return JsonConvert.SerializeObject(obj, _deserializeSettingsWithTypeNameHandling);
            return JsonConvert.SerializeObject(obj, _deserializeSettings);
        }



        public static T FromJsonFile<T>(this FileInfo file, bool typeNameHandling)
        {
            T obj;

            // The whole file is read into one string before it is parsed.
            using (StreamReader sr = new StreamReader(file.FullName))
            {
                string modelJson = sr.ReadToEnd();
                obj = FromJson<T>(modelJson, typeNameHandling);
            }

            return obj;
        }

        public static T FromJson<T>(string jsonText, bool typeNameHandling)
        {
            if (typeNameHandling)
            {
                return JsonConvert.DeserializeObject<T>(jsonText, _deserializeSettingsWithTypeNameHandling);
            }
            else
            {
                return JsonConvert.DeserializeObject<T>(jsonText, _deserializeSettings);
            }

        }

        private static JsonSerializer JsonSerializerWithTypeNames()
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.NullValueHandling = NullValueHandling.Ignore;
            serializer.TypeNameHandling = TypeNameHandling.All;
            // Simple format writes only the assembly name in $type values, without version,
            // culture or public key.
            serializer.TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple;
            return serializer;
        }

        private static JsonSerializer JsonSerializerWithOutTypeNames()
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.NullValueHandling = NullValueHandling.Ignore;
            serializer.TypeNameHandling = TypeNameHandling.None;
            serializer.TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple;
            return serializer;
        }

        private static JsonSerializerSettings DeserializeSettingsWithTypeNameHandling()
        {
            return new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            };
        }

        private static JsonSerializerSettings DeserializeSettings()
        {
            return new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None
            };
        }
    }
}
