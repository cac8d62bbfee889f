/*
 * The customers configuration (Game.Configurations.Sushi.Customers), read from customers.json: the
 * hint keys of accepting and declining an order, the special customers' timings and speed, the
 * ranges the environment customers' spawn interval and speed are drawn from, and the length in
 * seconds of each day phase (indexed by SushiDayPhase).
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Sushi.Configuration
{
    public class SushiCustomersConfiguration
    {
        [SerializeField] private string acceptActionHintLocKey;
        [SerializeField] private string declineActionHintLocKey;
        [SerializeField] private float watchdogTimer;
        [SerializeField] private float reactToOrderTime;
        [SerializeField] private float specialCustomerSpawnInterval;
        [SerializeField] private float specialCustomerMovementSpeed;
        [SerializeField] private float environmentCustomerSpawnIntervalMin;
        [SerializeField] private float environmentCustomerSpawnIntervalMax;
        [SerializeField] private float environmentCustomerMovementSpeedMin;
        [SerializeField] private float environmentCustomerMovementSpeedMax;
        [SerializeField] private float[] dayPhaseSeconds;

        public string AcceptActionHintLocKey => acceptActionHintLocKey;
        public string DeclineActionHintLocKey => declineActionHintLocKey;
        /// <summary>
        /// Seconds a customer may take to reach its final destination before it is removed.
        /// </summary>
        public float WatchdogTimer => watchdogTimer;
        public float ReactToOrderTime => reactToOrderTime;
        public float SpecialCustomerSpawnInterval => specialCustomerSpawnInterval;
        public float SpecialCustomerMovementSpeed => specialCustomerMovementSpeed;

        public float GetRandomEnvironmentCustomerSpawnInterval() =>
            Random.Range(environmentCustomerSpawnIntervalMin, environmentCustomerSpawnIntervalMax);

        public float GetRandomEnvironmentCustomerMovementSpeed() =>
            Random.Range(environmentCustomerMovementSpeedMin, environmentCustomerMovementSpeedMax);

        public float GetDayPhaseLength(SushiDayPhase phase) => dayPhaseSeconds[(int)phase];

        public void Load(JObject json)
        {
            JsonUtility.FromJsonOverwrite(json.ToString(), this);
        }
    }
}
