using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextColorGradient : BaseMeshEffect {
    public enum ColorDirection {
        horizontal,
        vertical,
        none,
    }

    public float bend = 0;

    public ColorDirection direction = ColorDirection.none;

    public Color color0 = Color.white;
    public Color color1 = Color.black;

    public override void ModifyMesh(VertexHelper vh) {
        if (!IsActive()) {
            return;
        }
        UIVertex vert = new UIVertex();

        int verticeSize = vh.currentVertCount;
        for (int index = 0; index < verticeSize; index++) {
            vh.PopulateUIVertex(ref vert, index);

            switch (direction) {
                case ColorDirection.horizontal:
                    // Colour follows vertex order, not x position; with 40 vertices, vertex 20
                    // gets the midpoint colour.
                    vert.color = Color.Lerp(color0, color1, index * 1.0f / verticeSize);
                    break;
                case ColorDirection.vertical:
                    // Assumes four vertices per glyph: the first two of each quad take color0, the
                    // last two color1.
                    vert.color = (index % 4 < 2) ? color0 : color1;
                    break;
                default:
                    break;
            }

            vh.SetUIVertex(vert, index);
        }

        // Bending runs after colouring, so only positions change there.
        if (bend != 0) {
            BendText(vh);
        }
    }
    void BendText(VertexHelper vh) {
        Text text = GetComponent<Text>();
        // Radius shrinks as bend grows; with preferredWidth 314 and bend 0.5 the radius is 200. A
        // negative bend gives a negative radius and curves the other way.
        float radius = text.preferredWidth / Mathf.PI * (1f / bend);
        // Arc angle scales with |bend|, so bend 1 spans half a circle.
        float deg = Mathf.Lerp(0, Mathf.PI, Mathf.Abs(bend));
        Vector3 offset = new Vector3(0f, -radius, 0f);
        
        int verticeSize = vh.currentVertCount;
        UIVertex vert = new UIVertex();

        Vector3 _position0 = Vector3.zero, _position1 = Vector3.zero, _position2 = Vector3.zero;
        float offsetY = 0;
        // Walks backwards so vertices 3 and 2 of each quad are placed before 1 and 0, which are
        // offset from them.
        for (int index = verticeSize - 1; index >= 0; index--) {
            vh.PopulateUIVertex(ref vert, index);

            switch (index %  4) {
                case 3:
                    offsetY = vert.position.y;

                    float _deg = vert.position.x / text.preferredWidth * deg;
                    vert.position = new Vector3(Mathf.Sin(_deg), Mathf.Cos(_deg), 0) * (radius + vert.position.y) + offset;
                    
                    _position0 = vert.position;
                    break;
                case 2:
                    _deg = vert.position.x / text.preferredWidth * deg;
                    vert.position = new Vector3(Mathf.Sin(_deg), Mathf.Cos(_deg), 0) * (radius + vert.position.y) + offset;

                    _position1 = vert.position;
                    // Unit normal to the bent top edge; the lower corners are pushed along it by
                    // the glyph height.
                    _position2 = Vector3.Cross(Vector3.back, _position0 - _position1).normalized;
                    break;
                case 1:
                    // Turns the stored y of vertex 3 into the height difference between vertices 1
                    // and 3.
                    offsetY = vert.position.y - offsetY;
                    vert.position = _position1 + _position2 * offsetY;
                    break;
                case 0:
                    vert.position = _position0 + _position2 * offsetY;
                    break;
            }

            vh.SetUIVertex(vert, index);
        }
    }
}
