/*
 * Keeps the ids of the unlocked products, starting with those unlocked at start. Its save pack
 * keeps the unlocked ids; after load they replace the unlocked ones, through the sushi progression
 * check, which drops those only higher levels grant.
 */
using System.Collections.Generic;
using System.Linq;

public class ProductsManager : LanleTix.Singleton<ProductsManager>, ISaveable
{
    private readonly HashSet<int> unlockedProducts = new HashSet<int>();

    public bool SaveInDefaultSave => true;

    /// <summary>
    /// After the sushi player stats, so the check sees the loaded level.
    /// </summary>
    public int SavePriority => 1;

    protected override void Awake()
    {
        base.Awake();
        unlockedProducts.UnionWith(Game.Configurations.Common.Products.UnlockedAtStartProductsIDs);
        Game.SaveLoadManager.RegisterToSave(this);
    }

    public void UnlockProducts(IEnumerable<int> productIds) => unlockedProducts.UnionWith(productIds);

    public bool IsUnlocked(int productId) => unlockedProducts.Contains(productId);

    public ISavePack SaveYourself() => new SaveData { unlockedProductIds = unlockedProducts.ToList() };

    private class SaveData : ISavePack
    {
        public List<int> unlockedProductIds;

        public void AfterLoad()
        {
            Me.unlockedProducts.Clear();
            Sushi.ProgressionIntegrityMethods.LoadProducts(unlockedProductIds);
        }
    }
}
