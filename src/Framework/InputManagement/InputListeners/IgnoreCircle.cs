/*
 * Ignores points strictly inside a circle by comparing squared distances: with radius 10, the
 * point (6, 8) from the centre lies on the edge and is not ignored.
 */
using UnityEngine;

namespace LanleVan.Framework.InputManagement.InputListeners
{
    public class IgnoreCircle : IIgnoreRegion
    {
        private Vector2 _center;
        private float _radius;

        public IgnoreCircle(Vector2 center, float radius)
        {
            _center = center;
            _radius = radius;
        }

        public bool PointIgnored(Vector2 point)
        {
            return (point - _center).sqrMagnitude < _radius * _radius;
        }
    }
}
