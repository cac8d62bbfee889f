/*
 * One order template of the orders configuration: the set to serve, its base time limit and the
 * experience a served order grants. The set is looked up in the recipes configuration by its
 * recipe id (setId).
 */
using System;
using UnityEngine;

namespace Sushi
{
    [Serializable]
    public class SushiOrderData
    {
        [SerializeField] private int uniqueId;
        [SerializeField] private int setId;
        [SerializeField] private float baseTime;
        [SerializeField] private int experience;

        public int UniqueId => uniqueId;
        public SushiSet Set => Game.Configurations.Sushi.Recipes.GetSet(setId);
        public float BaseTime => baseTime;
        public int Experience => experience;
    }
}
