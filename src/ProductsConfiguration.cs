/*
 * The products every game starts with.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ProductsConfiguration
{
    [SerializeField] private List<int> unlockedAtStartProductsIDs;

    public List<int> UnlockedAtStartProductsIDs => unlockedAtStartProductsIDs;
}
