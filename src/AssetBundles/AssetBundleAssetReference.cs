/*
 * A reference to an asset inside an asset bundle. Bundles are not shipped here, so loading gives
 * a blank placeholder asset named by the reference.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
    [Serializable]
    public class AssetBundleAssetReference
    {
        [SerializeField] private string assetName;

        public T LoadAsset<T>() where T : UnityEngine.Object, new()
        {
            return new T { name = assetName };
        }
    }
}
