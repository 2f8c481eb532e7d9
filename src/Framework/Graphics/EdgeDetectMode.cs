/*
 * Edge detection modes with explicit values from zero to four, pairing filter kinds with depth,
 * normals or luminance input.
 */
using UnityEngine;

namespace LanleVan.Framework.Graphics
{
    public enum EdgeDetectMode
    {
        TriangleDepthNormals = 0,
        RobertsCrossDepthNormals = 1,
        SobelDepth = 2,
        SobelDepthThin = 3,
        TriangleLuminance = 4,
    }
}
