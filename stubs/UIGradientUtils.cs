// Stand-in for the UIGradientUtils helper that UITextGradient calls: maps a quad corner to gradient space along a direction.
using UnityEngine;

public static class UIGradientUtils
{
    // Affine map of the plane: (x, y) -> (m00 x + m01 y + m02, m10 x + m11 y + m12).
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public static Vector2 operator *(Matrix2x3 m, Vector2 v) =>
            new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
    }

    // Corners of a glyph quad in the order the Text mesh emits them: top-left, top-right, bottom-right, bottom-left.
    public static readonly Vector2[] VerticePositions =
        { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f), new Vector2(0f, 0f) };

    // Unit direction of an angle in degrees: 0 points right, 90 up.
    public static Vector2 RotationDir(float angle)
    {
        float r = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(r), Mathf.Sin(r));
    }

    // Maps a point of rect to (across, along): along dir the rect runs from y 0 to y 1, across it from x 0 to x 1.
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        Vector2 c = new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
        float along = Mathf.Abs(dir.x) * rect.width + Mathf.Abs(dir.y) * rect.height;
        float across = Mathf.Abs(dir.y) * rect.width + Mathf.Abs(dir.x) * rect.height;
        return new Matrix2x3
        {
            m00 = dir.y / across, m01 = -dir.x / across, m02 = 0.5f - (c.x * dir.y - c.y * dir.x) / across,
            m10 = dir.x / along, m11 = dir.y / along, m12 = 0.5f - (c.x * dir.x + c.y * dir.y) / along,
        };
    }
}
