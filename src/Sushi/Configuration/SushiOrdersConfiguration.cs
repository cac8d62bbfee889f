/*
 * The orders configuration (Game.Configurations.Sushi.Orders), read from orders.json: how long a
 * pending order waits for acceptance, and the order templates.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Sushi.Configuration
{
    public class SushiOrdersConfiguration
    {
        [SerializeField] private float timeToAcceptOrder;
        [SerializeField] private List<SushiOrderData> orders = new List<SushiOrderData>();

        public float TimeToAcceptOrder => timeToAcceptOrder;
        public IReadOnlyList<SushiOrderData> Orders => orders;

        /// <summary>
        /// Null when no template has the id.
        /// </summary>
        public SushiOrderData GetOrder(int uniqueId) => orders.FirstOrDefault(x => x.UniqueId == uniqueId);

        public void Load(JObject json)
        {
            JsonUtility.FromJsonOverwrite(json.ToString(), this);
        }
    }
}
