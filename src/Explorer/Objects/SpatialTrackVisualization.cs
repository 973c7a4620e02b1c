/*
 * Draws a spatial track's path as a line mesh and rebuilds it on every frame. The constructor
 * makes a LineMesh and a GameObject with an Updater, whose Update the host calls each frame.
 * Refresh samples the track's position between each pair of neighbouring keys and hands the
 * segment vertices to SetVertices. Dispose destroys both objects.
 */
using System;
using Common.Animation;
using UnityEngine;

namespace Explorer.Objects {
    /// <summary>
    /// Draws a spatial track's path, quality points per key interval, and redraws it on every
    /// frame of the host.
    /// </summary>
    public class SpatialTrackVisualization : IDisposable {
        public int quality = 4;

        private SpatialTrack track;
        private LineMesh lineMesh;
        private GameObject updater;

        public SpatialTrackVisualization(SpatialTrack track) {
            this.track = track;
            lineMesh = new LineMesh(null, "spatial track");
            updater = new GameObject("spatial track visualization", typeof(Updater));
            updater.GetComponent<Updater>().visualization = this;
        }

        private void Refresh() {
            // A disposed track, or one with fewer than two keys, gives no intervals, and the line
            // drawn last is left as it was.
            int intervals = track.isDisposed ? 0 : track.numOfKeyFrames - 1;
            if (intervals < 1 || quality < 1)
                return;
            // Example: 3 keys and quality 4 give 8 steps, 9 sample points and 16 vertices for 8
            // segments.
            Vector3[] vertices = new Vector3[intervals * quality * 2];
            Color[] colors = new Color[vertices.Length];
            Vector3d position, velocity;
            for (int i = 0; i <= intervals * quality; i++) {
                // The clamp keeps the final point, i = intervals × quality, in the last interval
                // at fraction 1, which is the last key's time. Example: i = 8, quality 4: key 1,
                // fraction (8 − 4) / 4 = 1.
                int key = Math.Min(i / quality, intervals - 1);
                double time1 = track.GetTimeByIndex(key), time2 = track.GetTimeByIndex(key + 1);
                track.GetPositionAndVelocity(time1 + (time2 - time1) * (i - key * quality) / quality, out position, out velocity);
                // Each inner point ends one segment and starts the next.
                if (i > 0)
                    vertices[i * 2 - 1] = position;
                if (i < intervals * quality)
                    vertices[i * 2] = position;
            }
            for (int i = 0; i < colors.Length; i++)
                colors[i] = Color.white;
            lineMesh.SetVertices(ref vertices, ref colors);
        }

        public void Dispose() {
            lineMesh.Dispose();
            UnityEngine.Object.Destroy(updater);
        }

        /// <summary> The host calls its Update every frame. </summary>
        private class Updater : MonoBehaviour {
            public SpatialTrackVisualization visualization;

            void Update() {
                visualization.Refresh();
            }
        }
    }
}
