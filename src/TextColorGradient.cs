/*
 * Mesh effect for a UI Text. It recolors the generated vertices as a gradient and, when bend is
 * nonzero, wraps the glyph quads onto a circular arc. ModifyMesh applies the color first and then
 * passes the same VertexHelper to BendText.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextColorGradient : BaseMeshEffect {
    public enum ColorDirection {
        horizontal,
        vertical,
        none,
    }

    /// <summary>
    /// 0 keeps the text straight. The magnitude sets how much arc the text width covers (1 gives
    /// half a circle), and the sign picks which way it curves.
    /// </summary>
    public float bend = 0;

    public ColorDirection direction = ColorDirection.none;

    public Color color0 = Color.white;
    public Color color1 = Color.black;

    public override void ModifyMesh(VertexHelper vh) {
        if (!IsActive()) {
            return;
        }
        UIVertex vert = new UIVertex();

        int vertexCount = vh.currentVertCount;
        for (int index = 0; index < vertexCount; index++) {
            vh.PopulateUIVertex(ref vert, index);

            switch (direction) {
                case ColorDirection.horizontal:
                    // Blends by vertex index, not by position: with 40 vertices, vertex 20 gets
                    // the midpoint color.
                    vert.color = Color.Lerp(color0, color1, index * 1.0f / vertexCount);
                    break;
                case ColorDirection.vertical:
                    // Within each four-vertex glyph quad, the first two vertices get color0 and
                    // the other two get color1.
                    vert.color = (index % 4 < 2) ? color0 : color1;
                    break;
                default:
                    break;
            }

            vh.SetUIVertex(vert, index);
        }

        if (bend != 0) {
            BendText(vh);
        }
    }
    void BendText(VertexHelper vh) {
        Text text = GetComponent<Text>();
        // Radius grows as bend shrinks. For example, width 200 and bend 0.5 give a radius of about
        // 127.3 and an arc of π/2.
        float radius = text.preferredWidth / Mathf.PI * (1f / bend);
        float arcAngle = Mathf.Lerp(0, Mathf.PI, Mathf.Abs(bend));
        // Shifts the circle down by its radius, so a vertex at x 0, y 0 stays at the origin.
        Vector3 offset = new Vector3(0f, -radius, 0f);
        
        int vertexCount = vh.currentVertCount;
        UIVertex vert = new UIVertex();

        Vector3 corner3 = Vector3.zero, corner2 = Vector3.zero, normal = Vector3.zero;
        float offsetY = 0;
        // Walks backwards so corners 3 and 2 of each quad are placed on the arc before corners 1
        // and 0, which are built from them.
        for (int index = vertexCount - 1; index >= 0; index--) {
            vh.PopulateUIVertex(ref vert, index);

            switch (index %  4) {
                case 3:
                    offsetY = vert.position.y;

                    float angle = vert.position.x / text.preferredWidth * arcAngle;
                    vert.position = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0) * (radius + vert.position.y) + offset;
                    
                    corner3 = vert.position;
                    break;
                case 2:
                    angle = vert.position.x / text.preferredWidth * arcAngle;
                    vert.position = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0) * (radius + vert.position.y) + offset;

                    corner2 = vert.position;
                    normal = Vector3.Cross(Vector3.back, corner3 - corner2).normalized;
                    break;
                case 1:
                    // Quad height measured from corner 3. Corners 1 and 0 are then pushed that far
                    // along the arc normal, so each glyph stands perpendicular to the curve.
                    offsetY = vert.position.y - offsetY;
                    vert.position = corner2 + normal * offsetY;
                    break;
                case 0:
                    vert.position = corner3 + normal * offsetY;
                    break;
            }

            vh.SetUIVertex(vert, index);
        }
    }
}
