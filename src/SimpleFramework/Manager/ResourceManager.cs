using UnityEngine;

namespace SimpleFramework.Manager
{
    /// <summary>
    /// 资源管理: loads sprites from Resources (this build has no asset bundles).
    /// </summary>
    public class ResourceManager : MonoBehaviour
    {
        /// <summary>
        /// Nothing to prepare in this build.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Loads the sprite named assetname; abname (the bundle) is not used.
        /// </summary>
        public Sprite LoadSpriteAsset(string abname, string assetname)
        {
            return Resources.Load<Sprite>(assetname);
        }
    }
}
