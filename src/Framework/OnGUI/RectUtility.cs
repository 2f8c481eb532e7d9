/*
 * Fits the largest rectangle of a given width-to-height ratio inside a source rect and centres it
 * along the axis that gets trimmed.
 */
using UnityEngine;

namespace LanleVan.Framework.OnGUI
{

    public static class RectUtility
    {
        // Returns a rect , constrained from the original rect by the given aspect ratio.
        public static Rect GetAspectRect(Rect maxArea, float aspect)
        {
            Rect result = new Rect(maxArea);
            float otherAspect = maxArea.width / maxArea.height;
            // Example: a 200x100 area has ratio 2; aspect 4 gives height 50 and y moved down 25,
            // while aspect 1 gives width 100 and x moved right 50.
            if (aspect > otherAspect)
            {
                result.height = maxArea.width / aspect;
                result.y += (maxArea.height - result.height) / 2f;
            }
            else
            {
                result.width = maxArea.height * aspect;
                result.x += (maxArea.width - result.width) / 2f;
            }
            return result;
        }
    }
    
}
