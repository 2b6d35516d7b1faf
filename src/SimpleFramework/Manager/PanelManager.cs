using UnityEngine;

namespace SimpleFramework.Manager
{
    /// <summary>
    /// 面板管理
    /// </summary>
    public class PanelManager : MonoBehaviour
    {
        /// <summary>
        /// Instantiates the prefab name from Resources under the active object parentName. Returns
        /// null when either is missing.
        /// </summary>
        public GameObject CreateGameObjectOnParent(string name, string parentName)
        {
            GameObject parent = GameObject.Find(parentName);
            if (parent == null) return null;
            GameObject prefab = Resources.Load<GameObject>(name);
            if (prefab == null) return null;
            GameObject go = Instantiate(prefab);
            go.transform.parent = parent.transform;
            return go;
        }
    }
}
