// Stand-in for Unity's Addressables: reads assets from Content/catalog.json, shaped { "label": { "address":
// { fields } } }. Each address is read once; a field of an asset type holds another asset's address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.AddressableAssets
{
    public class AsyncOperationHandle<T>
    {
        public Task<T> Task;

        public T WaitForCompletion()
        {
            return Task.Result;
        }
    }

    public static class Addressables
    {
        private static JObject catalog = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Content", "catalog.json")));
        private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new AssetConverter() } });

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(string key)
        {
            return Handle((T)(object)Load(key, typeof(T)));
        }

        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(string label, Action<T> callback)
        {
            IList<T> assets = ((JObject)catalog[label]).Properties().Select(p => (T)(object)Load(p.Name, typeof(T))).ToList();
            foreach (T asset in assets)
            {
                callback?.Invoke(asset);
            }
            return Handle(assets);
        }

        /// <summary>
        /// Does nothing in this stub; Addressables' Release lowers the handle's reference count and
        /// can unload the asset.
        /// </summary>
        public static void Release<T>(AsyncOperationHandle<T> handle)
        {
        }

        private static AsyncOperationHandle<T> Handle<T>(T result)
        {
            // Every handle here is returned already complete, so awaits and WaitForCompletion
            // never wait; Addressables loads can finish on a later frame.
            return new AsyncOperationHandle<T> { Task = Task.FromResult(result) };
        }

        private static Object Load(string key, Type type)
        {
            if (!loaded.TryGetValue(key, out Object asset))
            {
                JToken fields = catalog.Properties().Select(label => label.Value[key]).FirstOrDefault(f => f != null);
                if (fields == null)
                {
                    return null;
                }
                asset = (Object)Activator.CreateInstance(type);
                asset.name = key;
                loaded[key] = asset;
                serializer.Populate(fields.CreateReader(), asset);
            }
            return asset;
        }

        private class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return Load((string)reader.Value, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
