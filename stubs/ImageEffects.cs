// Stand-in for Unity's standard-asset ImageEffects.RenderDistortion (used by TwirlEffect and VortexEffect): no shader runs.
using UnityEngine;

public static class ImageEffects
{
    // Sets "_CenterRadius" = (center.x, center.y, radius.x, radius.y) and "_Angle" in radians, then blits with the material.
    public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
    {
        material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
        material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
        Graphics.Blit(source, destination, material);
    }
}
