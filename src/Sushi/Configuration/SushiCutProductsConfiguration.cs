/*
 * The products a knife can cut, the prefab of their slices, and which of them also allow the fast
 * cut, whose strategy FastCutContext is.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Sushi.Configuration
{
    public class SushiCutProductsConfiguration
    {
        [SerializeField] private List<CutProductData> cutProducts = new List<CutProductData>();

        public ContextStrategy FastCutContext { get; } = new SushiFastCutStrategy();

        public void Load(JObject json)
        {
            // Fields that the JSON does not name keep their current values, such as the empty
            // list.
            JsonUtility.FromJsonOverwrite(json.ToString(), this);
        }

        /// <summary>
        /// Returns the first entry with the product id, whatever its fastCut flag; false, with data
        /// null, when no entry matches.
        /// </summary>
        public bool TryFind(int productId, out CutProductData data) =>
            (data = cutProducts.Find(x => x.ProductId == productId)) != null;

        /// <summary>
        /// Only entries with fastCut set count, so a product that can be cut but not fast-cut is
        /// found by TryFind yet gives false here.
        /// </summary>
        public bool TryFindFastCutData(int productId, out CutProductData data) =>
            (data = cutProducts.Find(x => x.ProductId == productId && x.FastCut)) != null;

        [Serializable]
        public class CutProductData
        {
            [SerializeField] private int productId;
            [SerializeField] private int slicePrefabId;
            [SerializeField] private bool fastCut;

            public int ProductId => productId;
            public int SlicePrefabId => slicePrefabId;
            public bool FastCut => fastCut;
        }
    }
}
