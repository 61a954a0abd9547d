// Stand-in for Unity's AssetBundle (UnityEngine): Unity's bundle files can't be read here, so none loads.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            return null;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new T[0];
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
