using UnityEngine;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// Stands in a layout for one of its prefabs, which it instantiates under itself when asked for.
    /// </summary>
    public class UILocator : MonoBehaviour
    {
        public GameObject[] Prefabs = new GameObject[0];
        public Vector3 offset;

        [SerializeField]
        private int _prefabIndex;

        private GameObject _instance;

        public int prefabIndex
        {
            get { return _prefabIndex; }
            set
            {
                if (value != _prefabIndex)
                {
                    DestroyInstance();
                }
                _prefabIndex = value;
            }
        }

        public bool IsInstantiated
        {
            get { return _instance != null; }
        }

        public void SetIndex(int index)
        {
            prefabIndex = index;
        }

        public T GetInstance<T>() where T : Component
        {
            if (_instance == null)
            {
                if (Prefabs.Length == 0)
                {
                    return null;
                }
                _instance = Instantiate(Prefabs[Mathf.Clamp(_prefabIndex, 0, Prefabs.Length - 1)]);
                _instance.transform.SetParent(transform, false);
                _instance.transform.localPosition = offset;
                _instance.SetActive(true);
            }
            return _instance.GetComponentInChildren<T>(true);
        }

        public void DestroyInstance()
        {
            if (_instance != null)
            {
                Destroy(_instance);
                _instance = null;
            }
        }
    }
}
