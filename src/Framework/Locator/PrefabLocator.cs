/*
 * Places a prefab instance at this object's spot. In play mode Awake builds it once; in edit mode
 * Update keeps a preview copy in a hidden, unsaved root group, rebuilding it when the prefab
 * changes and removing it when preview is off. Every build goes through CreateInstance, which
 * replaces any older copy, applies the stored property values and calls OnCreateInstance.
 */
using System.Collections.Generic;
using LanleVan.Framework.Extensions;
using UnityEngine;

namespace LanleVan.Framework.Locator {

    [ExecuteInEditMode]
    public class PrefabLocator : MonoBehaviour
    {
        #region Private Fields

        /// <summary>
        /// CreateInstance finds the shared preview group by this root path, so every locator's
        /// preview lands in one group.
        /// </summary>
        private const string HiddenPrefabGroupName = "$_PrefabLocatorInstances_$";

        [SerializeField]
        private List<PrefabLocatorProperty> _serializedProperties;
        /// <summary>
        /// Prefab the current instance came from; Update compares it with prefab to notice a swap.
        /// </summary>
        protected GameObject _instancedPrefab;
        protected GameObject _instance;
        private GameObject _hiddenPrefabGroup;

        #endregion

        #region Public Fields

        public GameObject prefab;
        public bool isPreviewActive = true;

        #endregion

        #region Public Properties

        public List<PrefabLocatorProperty> SerializedProperties
        {
            get
            {
                if (_serializedProperties == null)
                {
                    _serializedProperties = new List<PrefabLocatorProperty>();
                }
                return _serializedProperties;
            }

            set { _serializedProperties = value; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Edit mode is left to Update, so this builds only the runtime copy.
        /// </summary>
        protected virtual void Awake()
        {
            if (Application.isPlaying && prefab != null && _instance == null)
            {
                CreateInstance();
            }
        }

        /// <summary>
        /// Cleanup runs only outside play mode; the shared group is destroyed only once no preview
        /// remains under it.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (Application.isPlaying == false)
            {
                if (_instance != null)
                {
                    DestroyImmediate(_instance);
                    _instance = null;
                }
                if (_hiddenPrefabGroup != null && _hiddenPrefabGroup.transform.childCount == 0)
                {
                    DestroyImmediate(_hiddenPrefabGroup);
                    _hiddenPrefabGroup = null;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the instance on first request, so callers need not wait for Awake; returns null
        /// when the instance lacks a T component.
        /// </summary>
        public T GetInstance<T>() where T : MonoBehaviour
        {
            if (_instance == null)
            {
                if (prefab == null)
                {
                    throw new System.NullReferenceException(
                        string.Format("The PrefabLocator named '{0}' is not allowed to have an unassigned 'prefab' field. Please verify that the content has been setup properly.", name));
                }
                CreateInstance();
            }
            return _instance.GetComponent<T>();
        }

        public void SetPrefab(GameObject newPrefab)
        {
            prefab = newPrefab;
            CreateInstance();
        }        

        protected virtual void Update()
        {
            if (!Application.isPlaying)
            {
                if (isPreviewActive && prefab != null)
                {
                    if (_instance == null || _instancedPrefab != prefab)
                    {
                        CreateInstance();
                    }
                }

                if (_instance != null)
                {
                    if (prefab == null || !isPreviewActive)
                    {
                        DestroyInstance();
                    }
                }

                if (_instance != null)
                {
                    // The group is created at origin with unit scale, so copying world values into
                    // local ones lines the preview up with the locator.
                    _instance.transform.localPosition = transform.position;
                    _instance.transform.localRotation = transform.rotation;
                    _instance.transform.localScale = transform.lossyScale;
                }
            }
        }

        /// <summary>
        /// An earlier instance is destroyed first, so each locator owns at most one copy.
        /// </summary>
        protected void CreateInstance()
        {
            if (_instance != null)
            {
                DestroyInstance();
            }
            _instancedPrefab = prefab;
            _instance = Instantiate(prefab);
            if (Application.isPlaying)
            {
                _instance.ReparentTo(this.gameObject);
            }
            else
            {
                _hiddenPrefabGroup = GameObject.Find("/" + HiddenPrefabGroupName);
                if (_hiddenPrefabGroup == null)
                {
                    _hiddenPrefabGroup = new GameObject(HiddenPrefabGroupName);
                    // HideAndDontSave keeps the group out of the hierarchy and saved scenes;
                    // DontSave keeps the preview out of saved scenes.
                    _hiddenPrefabGroup.hideFlags = HideFlags.HideAndDontSave;
                    _hiddenPrefabGroup.transform.localPosition = Vector3.zero;
                    _hiddenPrefabGroup.transform.localEulerAngles = Vector3.zero;
                    _hiddenPrefabGroup.transform.localScale = Vector3.one;
                }
                _instance.ReparentTo(_hiddenPrefabGroup);
                _instance.hideFlags = HideFlags.DontSave;
            }
            // Values are written before OnCreateInstance runs, so subclasses see the configured
            // fields.
            ApplySerializedProperties(_instance);

            OnCreateInstance();
        }

        protected virtual void OnCreateInstance()
        { }

        /// <summary>
        /// Clears both references even with no instance, so the next Update or GetInstance
        /// rebuilds.
        /// </summary>
        public void DestroyInstance()
        {
            if (_instance != null)
            {
                DestroyImmediate(_instance);
            }
            _instance = null;
            _instancedPrefab = null;
        }

        #endregion

        #region Private Methods

        private void ApplySerializedProperties(GameObject instance)
        {
            if (_serializedProperties == null || _serializedProperties.Count <= 0)
            {
                return;
            }

            var propertySetterDatabase = new PrefabLocatorPropertyDatabase(instance);

            for (var i = 0; i < _serializedProperties.Count; i++)
            {
                propertySetterDatabase.SetProperty(_serializedProperties[i]);                
            }
        }

        #endregion
    }
}
