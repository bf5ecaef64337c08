/*
 * Builds and drives a flat-shaded double-pyramid hull mesh. The mesh is a diamond of four points
 * around two apexes and is longest toward +z. Awake generates the mesh and creates a
 * MaterialPropertyBlock. Alpha goes through that block as the _Color override. Color sets the
 * emission color on the renderer's material, and position and size pass straight through to the
 * transform.
 */
using AdvancedInspector;
using UnityEngine;

namespace BellaLix
{
    [ExecuteInEditMode]
    public class ShipHull : Behavior
    {
        [SerializeField, NotNull]
        protected MeshFilter _meshFilter;
        
        [SerializeField, NotNull]
        protected MeshRenderer _meshRenderer;

        /// <summary>
        /// Holds the last value given to color; the getter returns this field and does not read the
        /// material back.
        /// </summary>
        protected Color _color;

        [Inspect]
        public float alpha
        {
            get
            {
                return _alpha;
            }

            // Routes through the property block rather than the material, so it depends on
            // AwakeBehavior having created _propertyBlock.
            set
            {
                _alpha = value;
                _propertyBlock.SetColor("_Color", Color.white.SetA(value));
                _meshRenderer.SetPropertyBlock(_propertyBlock);
            }
        }
        protected float _alpha = 1f;

        [Inspect]
        public Color color
        {
            get
            {
                return _color;
            }

            set
            {
                // Renderer.material gives this renderer its own material instance, so the emission
                // change does not spread to other hulls that share the asset.
                _color = value;
                _meshRenderer.material.SetColor("_EmissionColor", value);
            }
        }

        [Inspect]
        public Vector3 position
        {
            get
            {
                return transform.position;
            }

            set
            {
                transform.position = value;
            }
        }
        
        [Inspect]
        public Vector3 size
        {
            get
            {
                return transform.localScale;
            }

            set
            {
                transform.localScale = value;
            }
        }

        protected MaterialPropertyBlock _propertyBlock;

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            _meshFilter.mesh = CreateMesh();
            _propertyBlock = new MaterialPropertyBlock();
            // Copies any overrides already on the renderer into the block, so that setting _Color
            // afterwards keeps them.
            _meshRenderer.GetPropertyBlock(_propertyBlock);
        }
        
        /// <summary>
        /// Generates the mesh from scratch each time, with eight triangles and no shared vertices.
        /// </summary>
        protected Mesh CreateMesh()
        {
            Mesh mesh = new Mesh();

            // build pyramid geometry

            int pointCount = 6;
            Vector3[] points = new Vector3[pointCount];
            
            // Point 0 is the upper apex and point 5 the lower one. Points 1 to 4 form an
            // equatorial diamond at x of minus 1 and 1, z of 2 at the front and minus 1 at the
            // back.
            points[0] = new Vector3(0f, 0.25f, 0f);
            points[1] = new Vector3(-1f, 0f, 0f);
            points[2] = new Vector3(0f, 0f, 2f);
            points[3] = new Vector3(1f, 0f, 0f);
            points[4] = new Vector3(0f, 0f, -1f);
            points[5] = new Vector3(0f, -0.25f, 0f);

            int faceCount = 8;
            // Eight faces of three vertices give 24 vertices; each face holds its own copies, so
            // RecalculateNormals produces a hard normal per face.
            int vertexCount = faceCount * 3;
            Vector3[] vertices = new Vector3[vertexCount];
            
            // The first four faces fan around the upper apex and the last four around the lower
            // apex, walking the equator in the opposite order.
            vertices[0] = points[0];
            vertices[1] = points[1];
            vertices[2] = points[2];
            
            vertices[3] = points[0];
            vertices[4] = points[2];
            vertices[5] = points[3];
            
            vertices[6] = points[0];
            vertices[7] = points[3];
            vertices[8] = points[4];
            
            vertices[9] = points[0];
            vertices[10] = points[4];
            vertices[11] = points[1];
            
            vertices[12] = points[5];
            vertices[13] = points[2];
            vertices[14] = points[1];
            
            vertices[15] = points[5];
            vertices[16] = points[3];
            vertices[17] = points[2];
            
            vertices[18] = points[5];
            vertices[19] = points[4];
            vertices[20] = points[3];
            
            vertices[21] = points[5];
            vertices[22] = points[1];
            vertices[23] = points[4];
            
            mesh.vertices = vertices;
            
            int[] triangles = new int[vertexCount];
            // Triangle indices are just 0 to 23 in order, because the vertex array is already laid
            // out face by face.
            for (int i = 0; i < vertexCount; i++)
            {
                triangles[i] = i;
            }
            
            mesh.triangles = triangles;
            mesh.RecalculateNormals();
            
            return mesh;
        }
    }
}
