using System.IO;
using Common.Animation;
using Common.Xml;
using Explorer.Objects;
using UnityEngine;

namespace Explorer.Animation {
    /// <summary>
    /// A key's position relative to a body: the body's world position plus the local position.
    /// </summary>
    public class OneBodyFrame : IPositionTransform {
        public string body = string.Empty;

        public static OneBodyFrame Parse(XmlElement rootElem) {
            return new OneBodyFrame { body = XmlParser.ParseStringAttribute("body", rootElem, string.Empty) };
        }

        public void WriteToXml(StringWriter writer, int depth) {
            writer.Write(string.Empty.PadLeft(depth, '\t') + "<transform type=\"" + GetType().Name + "\" body=\"" + body + "\"/>");
            writer.WriteLine();
        }

        public Vector3d TransformPosition(Vector3d local, SpatialTrack parentTrack, int index) {
            SystemObject b = Find(body);
            return b == null ? local : b.worldPosition + local;
        }

        /// <summary> The body of that id in the library of system objects, or null. </summary>
        internal static SystemObject Find(string id) {
            WeakSystemObject weak;
            return SystemObject.library.TryGetValue(id, out weak) ? (SystemObject)weak : null;
        }
    }

    /// <summary> As OneBodyFrame, and a key's velocity relative to the body's velocity. </summary>
    public class FlyByFrame : OneBodyFrame, IVelocityTransform {
        public static new FlyByFrame Parse(XmlElement rootElem) {
            return new FlyByFrame { body = XmlParser.ParseStringAttribute("body", rootElem, string.Empty) };
        }

        public Vector3d TransformVelocity(Vector3d local, SpatialTrack parentTrack, int index) {
            SystemObject b = Find(body);
            return b == null ? local : b.worldVelocity + local;
        }
    }

    /// <summary>
    /// A key's position in the frame of two bodies: origin at the primary, x towards the
    /// secondary, z along the secondary's orbital angular momentum about the primary, y = z × x.
    /// </summary>
    public class TwoBodyFrame : IPositionTransform {
        public string primary = string.Empty;
        public string secondary = string.Empty;

        public static TwoBodyFrame Parse(XmlElement rootElem) {
            return new TwoBodyFrame {
                primary = XmlParser.ParseStringAttribute("primary", rootElem, string.Empty),
                secondary = XmlParser.ParseStringAttribute("secondary", rootElem, string.Empty)
            };
        }

        public void WriteToXml(StringWriter writer, int depth) {
            writer.Write(string.Empty.PadLeft(depth, '\t') + "<transform type=\"TwoBodyFrame\" primary=\"" + primary + "\" secondary=\"" + secondary + "\"/>");
            writer.WriteLine();
        }

        public Vector3d TransformPosition(Vector3d local, SpatialTrack parentTrack, int index) {
            SystemObject p = OneBodyFrame.Find(primary), s = OneBodyFrame.Find(secondary);
            if (p == null || s == null)
                return local;
            Vector3d r = s.worldPosition - p.worldPosition;
            Vector3d x = r.normalized;
            Vector3d z = Vector3d.Cross(r, s.worldVelocity - p.worldVelocity).normalized;
            Vector3d y = Vector3d.Cross(z, x);
            return p.worldPosition + x * local.x + y * local.y + z * local.z;
        }
    }

    /// <summary> A key's rotation turned to face a target body from the vantage position. </summary>
    public class LookAtFrame : IOrientationTransform {
        public string target = string.Empty;

        public static LookAtFrame Parse(XmlElement rootElem) {
            return new LookAtFrame { target = XmlParser.ParseStringAttribute("target", rootElem, string.Empty) };
        }

        public void WriteToXml(StringWriter writer, int depth) {
            writer.Write(string.Empty.PadLeft(depth, '\t') + "<transform type=\"LookAtFrame\" target=\"" + target + "\"/>");
            writer.WriteLine();
        }

        public Quaternion TransformOrientation(Quaternion local, Vector3d vantagePosition, OrientationTrack parentTrack, int index) {
            SystemObject t = OneBodyFrame.Find(target);
            return t == null ? local : Quaternion.LookRotation(t.worldPosition - vantagePosition) * local;
        }
    }
}
