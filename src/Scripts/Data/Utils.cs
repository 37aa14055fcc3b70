using System;
using UnityEngine;

namespace Scripts.Data
{
    public class Utils
    {
        /// <summary>
        /// Reads a "#RRGGBB" text as an opaque colour.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            float r = Convert.ToInt32(hex.Substring(1, 2), 16) / 255f;
            float g = Convert.ToInt32(hex.Substring(3, 2), 16) / 255f;
            float b = Convert.ToInt32(hex.Substring(5, 2), 16) / 255f;
            return new Color(r, g, b);
        }

        /// <summary>
        /// The average of two colours.
        /// </summary>
        public static Color MiddleColor(Color color1, Color color2)
        {
            return new Color((color1.r + color2.r) / 2, (color1.g + color2.g) / 2, (color1.b + color2.b) / 2, (color1.a + color2.a) / 2);
        }

        /// <summary>
        /// Destroys every child of the transform (at the end of the frame).
        /// </summary>
        public static void ClearChildren(Transform transform)
        {
            foreach (Transform child in transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
    }
}
