/*
 * Contract that answers whether a 2D point falls in a region to ignore.
 */
using UnityEngine;

namespace LanleVan.Framework.InputManagement.InputListeners
{
    public interface IIgnoreRegion
    {
        bool PointIgnored(Vector2 point);
    }
}
