using UnityEngine;
using System.Collections.Generic;
using System;

namespace LanleVan.Framework.Utility
{
	/// <summary>
    /// Will only make the active child active.  Useful for
    /// debugging animations or switching between different
    /// prefab stages, character body types, etc...
	/// </summary>
	public class ChildSwitcher : MonoBehaviour
	{
	    List<GameObject> children = new List<GameObject>();
        public int ActiveChildIndex { private set; get; }
        public GameObject ActiveChild {
            get
            {
                return ActiveChildIndex >= 0 && ActiveChildIndex < children.Count ? children[ActiveChildIndex] : null;
            }
        }

	    void Start()
	    {
            // Add all children
	        foreach (Transform t in transform)
	        {
	            children.Add(t.gameObject);
	            t.gameObject.SetActive(false);
	        }

            // Sort by name
            children.Sort((a,b) => a.name.CompareTo(b.name));

            // Make the first object active
            SetActiveChild(0);
	    }

        public void SetActiveChild(int index)
        {
            if (ActiveChildIndex >= 0 && ActiveChildIndex < children.Count)
	        {
                children[ActiveChildIndex].SetActive(false);
            }

            ActiveChildIndex = index;

            if (ActiveChildIndex >= 0 && ActiveChildIndex < children.Count)
            {
                children[ActiveChildIndex].SetActive(true);
            }
        }

        public void SetNextChildActive()
        {
            SetActiveChild(MathHelper.Modulo(ActiveChildIndex + 1, children.Count));
        }

        public void SetPreviousChildActive()
        {
            SetActiveChild(MathHelper.Modulo(ActiveChildIndex - 1, children.Count));
        }
	}	
}
