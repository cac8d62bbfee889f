/*
 * The kinds of asset bundles, by what they hold.
 */
public enum AssetBundleType
{
    PRODUCTS,
    TOOLS
}
