using System;
using EcmaScript;

namespace Explorer.Animation {
    /// <summary>
    /// The two-body orbit that a state vector (km, km/s, relative to the central body) follows
    /// around a central mass (kg): its conic, and points on it by true anomaly.
    /// </summary>
    public class OsculatingOrbit {
        public const double G = 6.674e-20; // km³ kg⁻¹ s⁻²
        private const double tolerance = 1e-6;

        public KeplerianOrbit keplerianOrbit;
        public bool isKeplerian;
        public double eccentricity;
        public bool isValid;
        /// <summary> The body's true anomaly, in radians. </summary>
        public double theta;

        private double semiLatusRectum;
        private Vector3d periapsisDirection;
        private Vector3d normalDirection;

        public bool isCircular { get { return isValid && eccentricity < tolerance; } }
        public bool isElliptical { get { return isValid && eccentricity < 1.0 - tolerance; } }
        public bool isParabolic { get { return isValid && Math.Abs(eccentricity - 1.0) <= tolerance; } }
        public bool isHyperbolic { get { return isValid && eccentricity > 1.0 + tolerance; } }

        public void UpdateFromStateVector(Vector3d r, Vector3d v, double mass) {
            double mu = G * mass;
            Vector3d h = Vector3d.Cross(r, v);
            isValid = mu > 0.0 && r.magnitude > 0.0 && h.magnitude > 0.0;
            if (!isValid)
                return;
            Vector3d e = Vector3d.Cross(v, h) * (1.0 / mu) - r.normalized;
            eccentricity = e.magnitude;
            semiLatusRectum = Vector3d.Dot(h, h) / mu;
            // A circular orbit has no periapsis: its sweep starts at the body.
            periapsisDirection = eccentricity < tolerance ? r.normalized : e.normalized;
            normalDirection = Vector3d.Cross(h.normalized, periapsisDirection);
            theta = Math.Atan2(Vector3d.Dot(r, normalDirection), Vector3d.Dot(r, periapsisDirection));
        }

        public Vector3d EllipticalRadialVectorFromGeometricAngle(double angle) {
            return ConicPoint(angle);
        }

        /// <summary>
        /// An open orbit's angle is measured from the side away from periapsis, so that a sweep
        /// from 0 (parabola) or the asymptote (hyperbola) to the full turn follows its one branch.
        /// </summary>
        public Vector3d ParabolicRadialVectorFromGeometricAngle(double angle) {
            return ConicPoint(angle + Math.PI);
        }

        public Vector3d HyperbolicRadialVectorFromGeometricAngle(double angle) {
            return ConicPoint(angle + Math.PI);
        }

        /// <summary> The point at this true anomaly of the ellipse that k's elements give. </summary>
        public Vector3d EllipticalRadialVectorFromKeplerianOrbit(KeplerianOrbit k, double angle) {
            double radius = k.semiMajorAxis * (1.0 - k.eccentricity * k.eccentricity) / (1.0 + k.eccentricity * Math.Cos(angle));
            double node = k.longitudeOfAscendingNode * Math.PI / 180.0;
            double inclination = k.inclination * Math.PI / 180.0;
            double u = k.argumentOfPeriapsis * Math.PI / 180.0 + angle;
            return new Vector3d(
                radius * (Math.Cos(node) * Math.Cos(u) - Math.Sin(node) * Math.Sin(u) * Math.Cos(inclination)),
                radius * (Math.Sin(node) * Math.Cos(u) + Math.Cos(node) * Math.Sin(u) * Math.Cos(inclination)),
                radius * Math.Sin(u) * Math.Sin(inclination));
        }

        private Vector3d ConicPoint(double angle) {
            double radius = semiLatusRectum / (1.0 + eccentricity * Math.Cos(angle));
            return (periapsisDirection * Math.Cos(angle) + normalDirection * Math.Sin(angle)) * radius;
        }
    }

    /// <summary> An orbit's classical elements: km and degrees. </summary>
    public class KeplerianOrbit {
        [ExposedMember]
        public double semiMajorAxis;
        [ExposedMember]
        public double eccentricity;
        [ExposedMember]
        public double inclination;
        [ExposedMember]
        public double longitudeOfAscendingNode;
        [ExposedMember]
        public double argumentOfPeriapsis;
    }
}
