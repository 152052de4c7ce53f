/*
 * A mesh effect that tints each UI vertex with a two-color gradient whose direction is set by
 * m_angle. For each vertex it takes a fixed corner position chosen by index modulo 4 and maps it
 * into the gradient's local space. It then multiplies the vertex color by the m_color2-to-m_color1
 * blend at the resulting y.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;
    [Range(-180f, 180f)]
    public float m_angle;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (enabled)
        {
            Vector2 dir = UIGradientUtils.RotationDir(m_angle);
            UIGradientUtils.Matrix2x3 localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0f, 0f, 1f, 1f), dir);

            UIVertex vertex = default(UIVertex);
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                // The position comes from the vertex index rather than the vertex's real
                // coordinates, so every four-vertex quad, such as a glyph, gets the same gradient.
                Vector2 position = UIGradientUtils.VerticePositions[i % 4];
                Vector2 localPosition = localPositionMatrix * position;
                // Multiplying keeps the vertex's own color and alpha, so the white defaults leave
                // the text unchanged.
                vertex.color *= Color.Lerp(m_color2, m_color1, localPosition.y);
                vh.SetUIVertex(vertex, i);
            }
        }
    }
}
