/*
 * Wraps a GameObject whose mesh, made of a MeshFilter and a MeshRenderer, is drawn as separate
 * line segments. Callers fill it through SetVertices and call PostCameraUpdate each frame, so that
 * it sits at its parent body's position relative to the camera. Dispose destroys the GameObject.
 */
using System;
using UnityEngine;

namespace Explorer.Objects {
    /// <summary>
    /// The program's line renderer: a GameObject with a mesh of line segments, one per pair of
    /// vertices, placed each frame at its parent body's position relative to the camera.
    /// </summary>
    public class LineMesh : IDisposable {
        private GameObject gameObject;
        private Mesh mesh;
        private MeshRenderer meshRenderer;
        private SystemObject parent;

        public float width = 1f;
        public bool useNearCamera;
        public bool inheritObjectOrientation;

        public LineMesh(SystemObject parent, string name) {
            this.parent = parent;
            gameObject = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
            mesh = new Mesh();
            gameObject.GetComponent<MeshFilter>().mesh = mesh;
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
        }

        public bool enabled {
            get { return meshRenderer.enabled; }
            set { meshRenderer.enabled = value; }
        }

        public void SetVertices(ref Vector3[] vertices, ref Color[] colors) {
            // Cloned, so later writes to the caller's arrays leave the mesh unchanged.
            mesh.vertices = (Vector3[])vertices.Clone();
            mesh.colors = (Color[])colors.Clone();
            // With Lines topology each pair of indices is one segment, so vertices 0–1, 2–3 and so
            // on are drawn as separate lines.
            int[] indices = new int[vertices.Length];
            for (int i = 0; i < indices.Length; i++)
                indices[i] = i;
            mesh.SetIndices(indices, MeshTopology.Lines, 0);
        }

        public void SetColorForAllVertices(Color color) {
            // Gives one colour per current vertex; with no vertices the colour array is empty.
            Color[] colors = new Color[mesh.vertices == null ? 0 : mesh.vertices.Length];
            for (int i = 0; i < colors.Length; i++)
                colors[i] = color;
            mesh.colors = colors;
        }

        public void SetShader(string name) {
            meshRenderer.material = new Material(Shader.Find(name));
        }

        public void SetParent(SystemObject parent) {
            this.parent = parent;
        }

        public void PostCameraUpdate(Camera.Camera explorerCamera) {
            // The difference is taken in Vector3d, and only the camera-relative result goes to the
            // transform. This needs a parent body, given in the constructor or by SetParent.
            gameObject.transform.position = parent.worldPosition - explorerCamera.position;
        }

        public void Dispose() {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
