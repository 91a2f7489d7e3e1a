// Stand-in for the AssetBundleManager of Unity's asset-bundle sample (namespace AssetBundles): loads bundles
// from <persistent>/<platform>/ at once and keeps them until unloaded; a missing bundle is reported and yields no asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    public class Utility
    {
        // The product's build target.
        public static string GetPlatformName()
        {
            return "Android";
        }
    }

    // Done when made, so a coroutine yielding it goes on at once.
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        private UnityEngine.Object asset;

        internal AssetBundleLoadAssetOperation(UnityEngine.Object asset)
        {
            this.asset = asset;
        }

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return asset as T;
        }

        public object Current { get { return null; } }

        public bool MoveNext() { return false; }

        public void Reset() { }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
    {
        internal AssetBundleLoadManifestOperation() : base(null) { }
    }

    public class AssetBundleManager
    {
        private static Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

        // Loads the platform's manifest bundle.
        public static AssetBundleLoadManifestOperation Initialize()
        {
            LoadAssetBundle(Utility.GetPlatformName());
            return new AssetBundleLoadManifestOperation();
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            AssetBundle bundle = LoadAssetBundle(assetBundleName);
            return new AssetBundleLoadAssetOperation(bundle == null ? null : bundle.LoadAsset(assetName, type));
        }

        public static void UnloadAssetBundle(string assetBundleName)
        {
            AssetBundle bundle;
            if (!loaded.TryGetValue(assetBundleName, out bundle))
                return;
            loaded.Remove(assetBundleName);
            bundle.Unload(false);
        }

        private static AssetBundle LoadAssetBundle(string assetBundleName)
        {
            AssetBundle bundle;
            if (loaded.TryGetValue(assetBundleName, out bundle))
                return bundle;
            string path = Application.persistentDataPath + "/" + Utility.GetPlatformName() + "/" + assetBundleName;
            if (!File.Exists(path))
            {
                Debug.LogError("AssetBundle " + assetBundleName + " not found at " + path);
                return null;
            }
            bundle = AssetBundle.LoadFromFile(path);
            if (bundle != null)
                loaded[assetBundleName] = bundle;
            return bundle;
        }
    }
}
