using LanleVan.Framework.UnityGUI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanleVan.Framework.UnityGUI
{
    /// <summary>
    /// Manages a dynamic list of SGToggles in conjunction with an SGToggleGroup.
    /// Toggles are instantiated from a user provided Prototype and new Toggles are
    /// added, initalized, and removed via public methods. Toggles no longer needed
    /// (such as levels after applying previous menu's filters)
    /// can also be removed (deactivated and optionally reused later)
    /// </summary>
    /// <typeparam name="T">
    /// A struct containing all the information needed to initalize and image in a toggle.
    /// Since T is arbitrary, the type visibility requirement means we can privatize this information,
    /// but make it available only to the user (and this class) through getters
    /// </typeparam>
    public class ToggleList<T>
    {
        #region Variables
        // For reuse reasons and to be able to remove the prefab item
        private Stack<GameObject> _inactiveElements = new Stack<GameObject>();

        // _keys, _elements, and _elementToggles must always be the same length and their index's must line up
        private List<object> _keys = new List<object>();
        private List<GameObject> _elements = new List<GameObject>();
        private List<SGToggle> _elementToggles = new List<SGToggle>();

        /// <summary>
        /// The GameObject used to display each element and must contain a SGToggle
        /// Should be set from the Constructor and not changed.
        /// </summary>
        private GameObject _elementPrototype;

        /// <summary>
        /// The maximum number of objects to keep as reusable in _inactiveElements
        /// </summary>
        private int _maxInactive;

        /// <summary>
        /// The group that the toggles represnting the elements should be part of
        /// Should be set from the Constructor and not changed.
        /// </summary>
        private SGToggleGroup _toggleGroup;

        /// <summary>
        /// User callback to execute when the selected toggle changes.
        /// Should be set from the Constructor and not changed.
        /// </summary>
        private Action<object> _onSelectionChanged;

        /// <summary>
        /// What function should be used to initialize each element?
        /// This is a user callback to avoid a restrictive generic type.
        /// Takes the key and the GameObject of the newly added element to initialize it.
        /// </summary>
        private Action<object, GameObject> _initalizeElement;

        /// <summary>
        /// The currently selected index
        /// </summary>
        private int _selectedIndex;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor for ToggleList
        /// </summary>
        /// <param name="elementPrototype"></param>
        /// <param name="maxInactive"></param>
        /// <param name="toggleGroup"></param>
        /// <param name="initalizeElement"></param>
        /// <param name="onSelectionChanged"></param>
        /// <param name="initialList"></param>
        public ToggleList(GameObject elementPrototype, int maxInactive, SGToggleGroup toggleGroup, IEnumerable<T> initialList, Action<object> onSelectionChanged, Action<object, GameObject> initalizeElement, T initialSelection)
        {
            // Error checking
            if (elementPrototype == null)
            {
                throw new ArgumentException("ToggleList elementPrototype must be set");
            }
            else if (elementPrototype.GetComponentsInChildren<SGToggle>(true).FirstOrDefault() == null)
            {
                throw new ArgumentException("ToggleList elementPrototype must hae an SGToggle inside it");
            }
            
            if (toggleGroup == null)
            {
                throw new ArgumentException("ToggleList toggleGroup must be set");
            }

            // Transfer arguments to member variables
            this._elementPrototype = elementPrototype;
            this._maxInactive = maxInactive;
            this._toggleGroup = toggleGroup;

            this._onSelectionChanged = onSelectionChanged;
            this._initalizeElement = initalizeElement;

            // Initial population
            if (initialList != null)
            {
                AddRange(initialList);
            }
            _selectedIndex = _keys.IndexOf(initialSelection);
            if (_selectedIndex != -1)
            {
                SelectKey(initialSelection);
            }

            // Register when the group changes
            _toggleGroup.onSelectionChanged.AddListener(OnToggleGroupSelectionChanged);
        }
        #endregion

        #region Accessor Functions
        /// <summary>
        /// Gets or sets the currently selected key of type T
        /// </summary>
        public T SelectedKey
        {
            get
            {
                return _selectedIndex == -1 ? default(T) : (T)_keys[_selectedIndex];
            }
            set
            {
                SelectKey(value);
            }
        }

        /// <summary>
        /// Gets or sets the Selected Toggle's Associated index based on Keys
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                SelectIndex(value);
            }
        }

        /// <summary>
        /// Gets the SelectedToggle's RectTransform
        /// </summary>
        public RectTransform SelectedTransform
        {
            get
            {
                if (_toggleGroup.SelectedToggle != null)
                {
                    return _toggleGroup.SelectedToggle.GetComponent<RectTransform>();
                }

                return null;
            }
        }
        #endregion

        #region Add/Remove Functions
        /// <summary>
        /// For each key in the given IEnumerable, call Add()
        /// </summary>
        /// <param name="range">An IEnumerable of keys of type T</param>
        public void AddRange(IEnumerable<T> range)
        {
            foreach(T key in range)
            {
                Add(key);
            }
        }

        /// <summary>
        /// Add an element to the list
        /// Instantiate a new GameObject from the prototype (or use one that is inactive)
        /// and initalize its display based on the user defined action and add it to the list
        /// </summary>
        /// <param name="key">The key to add and initalize a new display for</param>
        public void Add(T key)
        {
            // Instantiate a new element or use an inactive one
            GameObject newElement = null;
            if(_inactiveElements.Count > 0)
            {
                newElement = _inactiveElements.Pop();
            }
            else
            {
                newElement = UnityEngine.Object.Instantiate(_elementPrototype) as GameObject;
            }
            if (newElement == null)
            {
                throw new NullReferenceException("ToggleList could not generate valid newElement");
            }
            
            // Initialize the elements display
            if(_initalizeElement != null)
            {
                _initalizeElement(key, newElement);
            }

            // Add to the toggle group
            SGToggle toggle = newElement.GetComponentsInChildren<SGToggle>(true).FirstOrDefault();
            if (toggle == null)
            {
                throw new NullReferenceException("ToggleList newElement does not contain an SGToggle");
            }
            toggle.isOn = false;
            toggle.group = _toggleGroup;

            // Add
            newElement.transform.SetParent(_elementPrototype.transform.parent, false);
            newElement.SetActive(true);
            _keys.Add(key);
            _elements.Add(newElement);
            _elementToggles.Add(toggle);
        }

        /// <summary>
        /// Clear the ToggleList, deactivating all toggles,
        /// adding then to the reuse stack and keeping the prototype toggle
        /// </summary>
        public void Clear()
        {
            for (int i = _elements.Count - 1; i >= 0; i--)
            {
                // Make it inactive
                _elements[i].SetActive(false);

                // Do we keep the toggle for reuse or destroy it
                if (_inactiveElements.Count >= _maxInactive)
                {
                    UnityEngine.Object.Destroy(_elements[i]);
                }
                else
                {
                    _inactiveElements.Push(_elements[i]);
                }
            }

            _keys.Clear();
            _elements.Clear();
            _elementToggles.Clear();
            _selectedIndex = -1;
        }

        /// <summary>
        /// A combination of RemoveAll and AddRange.
        /// If the range and the current list are the same keys, but in a different order or missing a key
        /// you'd want to use this. It will use keys to determine how to instantiat/deactivate toggles.
        /// 
        /// </summary>
        /// <param name="range"></param>
        /// <param name="reinitializeElements"></param>
        public void SyncWith(IEnumerable<T> range, bool reinitializeElements)
        {
            // Do we have to trigger an onSelectionChanged callback?
            bool wasSelected = false;
            // Keep track of the list length
            int listCount = 0;
            foreach (T key in range)
            {
                // We can reuse an element there by syncronizing as we go
                if (listCount < _elements.Count)
                {
                    bool forceReinitialize = reinitializeElements;
                    // Check if we need to update the key too
                    if (!_keys[listCount].Equals(key))
                    {
                        if(_selectedIndex == listCount)
                        {
                            wasSelected = true;
                        }
                        _keys[listCount] = key;
                        forceReinitialize = true;
                    }

                    if (forceReinitialize && _initalizeElement != null)
                    {
                        _initalizeElement(key, _elements[listCount]);
                    }
                    _elements[listCount].SetActive(true);
                }
                // Add a new one
                else
                {
                    Add(key);
                }

                listCount++;
            }

            // Did we remove the selected element?
            if(_selectedIndex >= listCount)
            {
                _selectedIndex = -1;
                wasSelected = true;
            }

            // Turn Off anything not synchronized with
            for (int i = _elements.Count - 1; i >= listCount; i--)
            {
                RemoveAt(i);
            }

            // If we need to?
            if (wasSelected && _onSelectionChanged != null)
            {
                _onSelectionChanged(SelectedKey);
            }
        }

        /// <summary>
        /// Remove an element from the ToggleList based on its key
        /// </summary>
        /// <param name="key">the key of the element to remove</param>
        public void Remove(T key)
        {
            int index = _keys.IndexOf(key);
            if(index == -1)
            {
                throw new ArgumentException(String.Format("ToggleList does not contain key {0}", key));
            }

            RemoveAt(index);
        }

        private void RemoveAt(int index)
        {
            // Make it inactive
            _elements[index].SetActive(false);

            // Do we keep the toggle for reuse or destroy it
            if (_inactiveElements.Count >= _maxInactive)
            {
                UnityEngine.Object.Destroy(_elements[index]);
            }
            else
            {
                _inactiveElements.Push(_elements[index]);
            }
           
            _keys.RemoveAt(index);
            _elements.RemoveAt(index);
            _elementToggles.RemoveAt(index);
            if (_selectedIndex == index)
            {
                _selectedIndex = -1;
            }
            else if (_selectedIndex > index)
            {
                _selectedIndex--;
            }
        }
        #endregion

        #region Selection functions
        /// <summary>
        /// Select the toggle associated with a given key
        /// </summary>
        /// <param name="key">The key to select</param>
        private void SelectKey(T key)
        {
            // Set the toggle group
            _toggleGroup.SelectedToggle = GetToggle(key);
        }

        private void SelectIndex(int index)
        {
            if (_elementToggles.Count > index && index >= 0)
            {
                _toggleGroup.SelectedToggle = _elementToggles[index];
            }
            else
            {
                _toggleGroup.SelectedToggle = null;
            }
        }

        /// <summary>
        /// Gets the toggle reference with a given key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public SGToggle GetToggle(T key)
        {
            int index = _keys.IndexOf(key);
            if(index == -1)
            {
                return null;
            }
            return _elementToggles[index];
        }
        #endregion

        #region Callback functions
        private void OnToggleGroupSelectionChanged(SGToggle selectedToggle)
        {
            _selectedIndex = _elementToggles.IndexOf(selectedToggle);

            if (_onSelectionChanged != null)
            {
                _onSelectionChanged(SelectedKey);
            }
        }
        #endregion
    }
}
