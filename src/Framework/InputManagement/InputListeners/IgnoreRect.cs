/*
 * Ignores points inside a fixed rectangle using Rect.Contains, which includes the lower edges and
 * excludes the upper ones.
 */
using UnityEngine;

namespace LanleVan.Framework.InputManagement.InputListeners
{
    public class IgnoreRect : IIgnoreRegion
    {
        private Rect _rect;

        public IgnoreRect(Rect rect)
        {
            _rect = rect;
        }

        public bool PointIgnored(Vector2 point)
        {
            return _rect.Contains(point);
        }
    }
}
