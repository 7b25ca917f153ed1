// Stand-in for Unity's AssetBundle Manager (namespace AssetBundles): RemoveBodyProxy.cs has `using AssetBundles;` but calls
// none of its types (AssetReference is the project's own, in src/), and a namespace exists only through a type, so this is that type.
namespace AssetBundles
{
    public static class AssetBundleManager
    {
    }
}
