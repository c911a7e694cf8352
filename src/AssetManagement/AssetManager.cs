/*
 * Loads an addressable asset by key and turns a null result into a KeyNotFoundException naming the
 * description, key and group; the group serves only in that message.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.AssetManagement
{
    public enum AssetGroup
    {
        Dialogue,
        Companion,
        Quest
    }

    public class AssetManager
    {
        public static AssetManager I = new AssetManager();

        public async Task<T> Load<T>(string key, AssetGroup group, string description)
        {
            T asset = await Addressables.LoadAssetAsync<T>(key).Task;
            if (asset == null)
            {
                throw new KeyNotFoundException($"Missing {description} '{key}' in group {group}");
            }
            return asset;
        }
    }
}
