/*
 * Draws a downward cone under the ship as a ground reticle. Awake builds a cone mesh with its apex
 * at the local origin and a unit-radius base at y of minus 1. Every Update moves the reticle to
 * the ship's position. It then scales x and z by size and y by the reticle's height, so the base
 * reaches world y 0 when no parent transform scales or moves it. Color goes to the material's
 * _MainColor.
 */
using AdvancedInspector;
using UnityEngine;

namespace BellaLix
{
    [ExecuteInEditMode]
    public class ShipReticle : Behavior
    {
        [SerializeField, NotNull]
        protected MeshFilter _meshFilter;
        
        [SerializeField, NotNull]
        protected MeshRenderer _meshRenderer;

        [SerializeField, NotNull]
        protected Ship _ship;

        protected Color _color;
        /// <summary>
        /// Footprint of the cone's base in x and z, used as localScale; defaults to a unit circle.
        /// </summary>
        protected Vector2 _size = Vector2.one;

        [Inspect]
        public Color color
        {
            get
            {
                return _color;
            }

            set
            {
                _color = value;
                // Writes to this renderer's own material instance, not the shared asset.
                _meshRenderer.material.SetColor("_MainColor", value);
            }
        }
        
        [Inspect]
        public Vector2 size
        {
            get
            {
                return _size;
            }

            set
            {
                // Only stored here; it takes effect on the next UpdateProjection.
                _size = value;
            }
        }
        
        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            _meshFilter.mesh = CreateMesh();
        }
        
        protected void Update()
        {
            UpdateProjection();
        }
        
        /// <summary>
        /// Vertex layout for segmentCount 64: 0 is the bottom center, 1 to 64 the bottom ring, 65
        /// the top center, 66 to 129 the top ring, 130 to 257 the wall pairs, and 258 to 259 a
        /// repeat of the first wall pair.
        /// </summary>
        protected Mesh CreateMesh()
        {
            float yMin = -1f;
            float radiusOuter = 1f;
            // An inner radius of 0 collapses the top ring and the top of the wall onto the origin,
            // so the shape is a cone with its apex there.
            float radiusInner = 0f;

            int segmentCount = 64;

            int segmentLineCount = 1;
            
            int topFaceVertexCount = segmentCount + 1;
            int bottomFaceVertexCount = segmentCount + 1;
            // 65 plus 65 plus 130 gives 260 vertices.
            int wallVertexCount = segmentCount * segmentLineCount * 2 + 2;
            int vertexCount = topFaceVertexCount + bottomFaceVertexCount + wallVertexCount;
            Vector3[] vertices = new Vector3[vertexCount];
            
            int vertexIndex = 0;
            float arc = 2 * Mathf.PI;
            
            // bottom center
            vertices[vertexIndex++] = new Vector3(0f, yMin, 0f);

            // bottom face
            for (; vertexIndex <= segmentCount; vertexIndex++)
            {
                // The ring uses indices 1 to 64, with angles from 1/64 of a turn up to a full
                // turn, so index 64 lands where angle 0 would be and no position repeats.
                float angle = vertexIndex / (float)segmentCount * arc;
                vertices[vertexIndex] = new Vector3(Mathf.Cos(angle) * radiusOuter, yMin, Mathf.Sin(angle) * radiusOuter);
            }
            
            // top center
            vertices[vertexIndex++] = new Vector3(0f, 0f, 0f);
            
            // top face
            for (; vertexIndex <= segmentCount * 2 + 1; vertexIndex++)
            {
                float angle = (vertexIndex - segmentCount - 1) / (float)segmentCount * arc;
                vertices[vertexIndex] = new Vector3(Mathf.Cos(angle) * radiusInner, 0f, Mathf.Sin(angle) * radiusInner);
            }

            int segment = 0;
            // vertexIndex runs 130, 132, and so on up to 256, which makes 64 pairs for segments 0
            // to 63 and leaves the last two slots for the seam.
            while (vertexIndex <= vertices.Length - 4)
            {
                float angle = segment / (float)segmentCount * arc;
                
                // inner point
                vertices[vertexIndex] = new Vector3(Mathf.Cos(angle) * radiusInner, 0f, Mathf.Sin(angle) * radiusInner);
                
                // outer (bottom) point
                vertices[vertexIndex + 1] = new Vector3(Mathf.Cos(angle) * radiusOuter, yMin, Mathf.Sin(angle) * radiusOuter);
                
                vertexIndex += 2;
                segment++;
            }
            
            // Repeats the segment-0 pair at the end, so the wall closes with its own normals and
            // UVs instead of sharing the vertices at u of 0.
            vertices[vertexIndex] = vertices[segmentCount * 2 + 2];
            vertices[vertexIndex + 1] = vertices[segmentCount * 2 + 3];

            Vector3[] normals = new Vector3[vertices.Length];

            // bottom normals
            vertexIndex = 0;
            while (vertexIndex <= segmentCount)
            {
                normals[vertexIndex++] = Vector3.down;
            }

            // top normals
            while (vertexIndex <= segmentCount * 2 + 1)
            {
                normals[vertexIndex++] = Vector3.up;
            }

            // wall normals
            segment = 0;
            while (vertexIndex <= vertices.Length - 4)
            {
                float angle = segment / (float)segmentCount * arc;
                float x = Mathf.Cos(angle);
                float z = Mathf.Sin(angle);
                // The wall normals point straight out horizontally along the segment angle, and
                // both vertices of a pair share the same normal.
                normals[vertexIndex] = new Vector3(x, 0f, z);
                normals[vertexIndex + 1] = normals[vertexIndex];
                vertexIndex += 2;
                segment++;
            }
            
            normals[vertexIndex] = normals[segmentCount * 2 + 2];
            normals[vertexIndex + 1] = normals[segmentCount * 2 + 3];
            
            Vector2[] uv = new Vector2[vertices.Length];

            // bottom uv
            int uvIndex = 0;
            // The bottom disc maps into the unit UV square with its center at 0.5, 0.5.
            uv[uvIndex++] = new Vector2(0.5f, 0.5f);
            for (; uvIndex <= segmentCount; uvIndex++)
            {
                float angle = uvIndex / (float)segmentCount * arc;
                uv[uvIndex] = new Vector2(Mathf.Cos(angle) * 0.5f + 0.5f, Mathf.Sin(angle) * 0.5f + 0.5f);
            }

            // center uv
            uv[uvIndex++] = new Vector2(0.5f, 0.5f);

            // top uv
            for (; uvIndex <= segmentCount * 2 + 1; uvIndex++)
            {
                float angle = uvIndex / (float)segmentCount * arc;
                uv[uvIndex] = new Vector2(Mathf.Cos(angle) * 0.5f + 0.5f, Mathf.Sin(angle) * 0.5f + 0.5f);
            }
            
            // wall uv
            int uvSegment = 0;
            // Wall u runs from 0 to 63/64 across the segments; the inner vertex gets v 1 and the
            // outer one v 0.
            while (uvIndex <= uv.Length - 4)
            {
                float u = uvSegment / (float)segmentCount;
                uv[uvIndex] = new Vector3(u, 1f);
                uv[uvIndex + 1] = new Vector3(u, 0f);
                uvIndex += 2;
                uvSegment += 1;
            }
            
            // The seam pair takes u of 1, so the last wall quad spans from 63/64 to 1 instead of
            // wrapping back to 0.
            uv[uvIndex] = new Vector2(1f, 1f);
            uv[uvIndex + 1] = new Vector2(1f, 0f);

            // Here faceCount is 64 + 64 + 128 = 256, and the extra 3 makes 771 indices, enough for
            // the 257 triangles written below.
            int faceCount = segmentCount + segmentCount + segmentCount * 2;
            int indexCount = faceCount * 3 + 3;
            int[] triangles = new int[indexCount];

            // bottom triangles
            int triangleIndex = 0;
            int pointIndex = 0;
            // A fan of 63 triangles around vertex 0 for pointIndex 0 to 62; the triangle after the
            // loop closes the ring as 0, 64, 1.
            while (pointIndex < segmentCount - 1)
            {
                triangles[triangleIndex] = 0;
                triangles[triangleIndex + 1] = pointIndex + 1;
                triangles[triangleIndex + 2] = pointIndex + 2;
                pointIndex++;
                triangleIndex += 3;
            }
            
            triangles[triangleIndex] = 0;
            triangles[triangleIndex + 1] = pointIndex + 1;
            triangles[triangleIndex + 2] = 1;
            pointIndex++;
            triangleIndex += 3;

            // wall triangles
            while (pointIndex < segmentCount * 2)
            {
                triangles[triangleIndex] = pointIndex + 2;
                triangles[triangleIndex + 1] = pointIndex + 1;
                triangles[triangleIndex + 2] = topFaceVertexCount;
                pointIndex++;
                triangleIndex += 3;
            }

            // Closes that fan with 66, 129, 65, which leaves pointIndex at 129.
            triangles[triangleIndex] = topFaceVertexCount + 1;
            triangles[triangleIndex + 1] = pointIndex + 1;
            triangles[triangleIndex + 2] = topFaceVertexCount;
            pointIndex++;
            triangleIndex += 3;
            
            // top triangles
            pointIndex++;
            while (pointIndex <= faceCount)
            {
                // For each wall pair at p, the two triangles p+2, p+1, p and p+2, p+3, p+1 fill
                // the quad between this segment and the next; the last pass, at p 256, uses seam
                // vertices 258 and 259.
                triangles[triangleIndex] = pointIndex + 2;
                triangles[triangleIndex + 1] = pointIndex + 1;
                triangles[triangleIndex + 2] = pointIndex;
                pointIndex++;
                triangleIndex += 3;
                triangles[triangleIndex] = pointIndex + 1;
                triangles[triangleIndex + 1] = pointIndex + 2;
                triangles[triangleIndex + 2] = pointIndex;
                pointIndex++;
                triangleIndex += 3;
            }
            
            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.uv = uv;
            mesh.triangles = triangles;

            return mesh;
        }
        
        protected void UpdateProjection()
        {
            // Size drives the base footprint: the x component scales x and the y component scales
            // z.
            transform.localScale = transform.localScale.SetX(size[0]).SetZ(size[1]);
            transform.position = _ship.position;
            // Read after the move, so this is the ship's world height. Scaling the mesh's unit
            // depth by it stretches the base, at local y of minus 1, down by exactly that amount.
            float groundY = transform.position.y;
            transform.localScale = transform.localScale.SetY(groundY);
        }
    }
}
