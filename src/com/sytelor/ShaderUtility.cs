using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// The tile shader's settings: each area's gap width (0 to 1) and colour on its material, and the
    /// scene's light intensity (0 to 1).
    /// </summary>
    public static class ShaderUtility
    {
        public const float DefaultGapWidth = 0.2f;

        public static float GlobalLightIntensity = 0.5f;

        public static float GetGapWidth(Renderer renderer)
        {
            return renderer.material.GetFloat("_GapWidth");
        }

        public static void SetGapWidth(Renderer renderer, float width)
        {
            renderer.material.SetFloat("_GapWidth", width);
        }

        public static Color GetGapColor(Renderer renderer)
        {
            return renderer.material.GetColor("_GapColor");
        }

        /// <summary>
        /// Does nothing without a renderer.
        /// </summary>
        public static void SetGapColor(Renderer renderer, Color32 color)
        {
            if (renderer != null)
                renderer.material.SetColor("_GapColor", color);
        }
    }
}
