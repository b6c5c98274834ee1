/*
 * Renders a set of straight lines as one mesh of flat quads, with four vertices and six indices
 * per line. Callers Reset, add lines with AddLine, then Finish to upload. Any change sets dirty,
 * and Draw calls Finish itself if an upload is still pending. In play mode each enabled instance
 * hooks Camera.onPreCull and queues the mesh for that camera with Graphics.DrawMesh, passing the
 * property block once something has created it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalraLio.MyGym.View.RenderHelpers {
    [ExecuteInEditMode]
    [AddComponentMenu("Kingdom/View/Render Helpers/Line Set Renderer")]
    public class LineSetRenderer : MonoBehaviour {
        public static readonly int initialReserve = 8;
        public float lineWidth = 1;

        public Material material;

        private Mesh                      mesh;
        private List<Vector3>             vertices;
        private List<Vector2>             uvs;
        private List<int>                 indices;
        private MaterialPropertyBlock materialPropertyBlock_;
        /// <summary>
        /// Created on first access, and Draw passes it only after that, so a caller that sets
        /// colors here, such as DrawGrid, switches drawing over to the block.
        /// </summary>
        public MaterialPropertyBlock materialPropertyBlock {
            get {
                if (materialPropertyBlock_ == null) {
                    materialPropertyBlock_ = new MaterialPropertyBlock();
                }

                return materialPropertyBlock_;
            }
        }

        private bool dirty;

        /// <summary>
        /// Checks the lists too, so after Reset(0) nothing is drawn even though Finish, which
        /// returns early on empty lists, leaves the previous mesh contents in place.
        /// </summary>
        public bool isValid => vertices != null && vertices.Count > 0 &&
                               indices != null && indices.Count > 0 &&
                               uvs != null && uvs.Count > 0 && mesh != null && mesh.subMeshCount > 0;

        #region Unity callbacks

        void Awake() {
            mesh = new Mesh();
            mesh.MarkDynamic();
        }

        void Start() {
        }

        /// <summary>
        /// The hook is added only during play, and OnDisable removes it under the same condition so
        /// subscriptions stay paired.
        /// </summary>
        void OnEnable() {
            if (Application.isPlaying) {
                Camera.onPreCull += OnCameraPreRender;
            }
        }

        void OnDisable() {
            if (Application.isPlaying) {
                Camera.onPreCull -= OnCameraPreRender;
            }
        }

        #endregion

        /// <summary>
        /// Call when validity is Invalid!
        /// </summary>
        /// <param name="reserveQuads">Tweak this to hint how big line count will be</param>
        public void Reset(int reserveQuads = 0) {
            // Creates the mesh here as well so Reset works even when no mesh exists yet.
            if (mesh == null) {
                mesh = new Mesh();
                mesh.MarkDynamic();
            }

            if (reserveQuads <= initialReserve) {
                reserveQuads = initialReserve;
            }

            SetCapacities(reserveQuads);

            vertices.Clear();
            indices.Clear();
            uvs.Clear();

            dirty = true;
        }

        /// <summary>
        /// Call when validity is Valid!
        /// </summary>
        /// <param name="width">If 0, value of lineWidth is used</param>
        public void AddLine(Vector3 start, Vector3 end, float width = 0) {
            // Degenerate lines and a zero scale axis return before anything is added or marked
            // dirty.
            var vec = end - start;
            if (vec.sqrMagnitude < Mathf.Epsilon) {
                return;
            }

            var scale = transform.localScale;
            if (scale.x == 0 || scale.y == 0 || scale.z == 0) {
                return;
            }

            if (width <= 0) {
                width = lineWidth;
            }

            // Half the width, used both sideways and as an extension past each end, so
            // neighbouring lines overlap at corners. For start (0,0,0), end (2,0,0) and width 1:
            // dir (1,0,0), normal (0,0,1), corners (-0.5,0,0.5), (-0.5,0,-0.5), (2.5,0,-0.5),
            // (2.5,0,0.5).
            var length = width / 2f;

            if (vertices == null || indices == null || uvs == null) {
                Reset();
            }

            var offset = vertices.Count;

            var dir = vec.normalized;
            // Perpendicular to both the line and world up, so a line in the XZ plane gets a quad
            // lying flat in that plane.
            var normal = Vector3.Cross(vec, Vector3.up).normalized;

            vertices.Add(start - dir * length + normal * length);
            vertices.Add(start - dir * length + normal * -length);
            vertices.Add(end + dir * length + normal * -length);
            vertices.Add(end + dir * length + normal * length);

            // u is -1 along one long edge and 1 along the other, giving the material a coordinate
            // across the line; v stays 0.
            uvs.Add(new Vector2(-1, 0));
            uvs.Add(new Vector2(1, 0));
            uvs.Add(new Vector2(1, 0));
            uvs.Add(new Vector2(-1, 0));

            indices.Add(offset + 3);
            indices.Add(offset + 1);
            indices.Add(offset + 0);

            indices.Add(offset + 2);
            indices.Add(offset + 1);
            indices.Add(offset + 3);

            dirty = true;
        }

        /// <summary>
        /// Does nothing if nothing changed or any list is empty. Vertices are set before triangles
        /// because the indices must refer to existing vertices, and UploadMeshData(false) keeps the
        /// mesh readable.
        /// </summary>
        public void Finish() {
            if (!dirty || mesh == null || indices == null || uvs == null || vertices == null ||
                vertices.Count <= 0 || indices.Count <= 0 || uvs.Count <= 0) {
                return;
            }

            mesh.MarkDynamic();
            mesh.Clear(false);

            mesh.SetVertices(vertices);
            mesh.SetTriangles(indices, 0);
            mesh.SetUVs(0, uvs);
            mesh.UploadMeshData(false);

            dirty = false;
        }

        /// <summary>
        /// **Use only when lines count is surpassed!** This will reserve some more space
        /// </summary>
        /// <param name="newLinesCountReserve">When 0 or not provided, will reserve some auto space</param>
        public void ReserveMore(int newLinesCountReserve = 0) {
            // With no hint, capacity grows by the square root of the current quad count, at least
            // 1, so 16 quads reserve 20. A hint at or below the current count does nothing.
            int quadCount = vertices != null ? vertices.Count / 4 : 0;

            if (newLinesCountReserve <= 0) {
                quadCount += Math.Max(1, (int) Math.Sqrt(quadCount));
            } else {
                if (newLinesCountReserve <= quadCount) {
                    return;
                }

                quadCount = newLinesCountReserve;
            }

            SetCapacities(quadCount);
        }

        /// <summary>
        /// Sizes the lists at 4 vertices, 4 uvs and 6 indices per quad. Existing lists only ever
        /// grow.
        /// </summary>
        private void SetCapacities(int reserveQuads) {
            var vertexReserve = reserveQuads * 4;
            if (vertices == null) {
                vertices = new List<Vector3>(vertexReserve);
            } else if (vertexReserve > vertices.Capacity) {
                vertices.Capacity = vertexReserve;
            }

            if (uvs == null) {
                uvs = new List<Vector2>(vertexReserve);
            } else if (vertexReserve > uvs.Capacity) {
                uvs.Capacity = vertexReserve;
            }

            var indicesReserve = reserveQuads * 6;
            if (indices == null) {
                indices = new List<int>(indicesReserve);
            } else if (indicesReserve > indices.Capacity) {
                indices.Capacity = indicesReserve;
            }
        }

        #region Rendering

        private void OnCameraPreRender(Camera camera) {
            if (Application.isPlaying) {
                Draw(camera);
            }
        }

        /// <summary>
        /// Queues the mesh for this one camera at the object's world transform, on its layer and
        /// submesh 0.
        /// </summary>
        private void Draw(Camera camera) {
            if (material != null) {
                if (dirty) {
                    Finish();
                }

                if (isValid) {
                    if (materialPropertyBlock_ != null) {
                        Graphics.DrawMesh(mesh, transform.localToWorldMatrix, material, gameObject.layer, camera, 0,
                            materialPropertyBlock_);
                    } else {
                        Graphics.DrawMesh(mesh, transform.localToWorldMatrix, material, gameObject.layer, camera);
                    }
                }
            }
        }

        private void DrawImmediately() {
            if (material != null) {
                if (dirty) {
                    Finish();
                }

                if (isValid) {
                    for (int i = 0; i < material.passCount; ++i) {
                        if (material.SetPass(i)) {
                            Graphics.DrawMeshNow(mesh, transform.localToWorldMatrix);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
