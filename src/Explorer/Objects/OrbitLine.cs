/*
 * Draws the orbit of the owning system object around its own parent as a fading line. Static Parse
 * builds the component, and the instance Parse fills its settings from XML. Each frame,
 * PostCameraUpdate decides visibility for the camera and eases a per-camera alpha toward a target.
 * While that alpha exceeds 0.01, it fits an osculating orbit to the relative position and
 * velocity, samples the curve into segment pairs in the vertices and colors arrays sized by
 * segments, and hands them to the LineMesh.
 */
using System;
using Common;
using Common.Xml;
using EcmaScript;
using Explorer;
using Explorer.Animation;
using Explorer.Camera;
using Explorer.Objects;
using UnityEngine;

namespace Explorer.Objects {
    /// <summary> Draws an elliptical path around this SystemObject's parent. </summary>
    public class OrbitLine : Component {
        /// <summary>
        /// Holds one fade value per camera through its camera indexer, starting at 0 so a line
        /// fades in.
        /// </summary>
        private DependentState<float> alpha;

        [ExposedMember]
        public LineMesh lineMesh;

        private OsculatingOrbit orbit;
        private Vector3[] vertices;
        private Color[] colors;
        private int _segments = 90;
        [ExposedMember]
        public Color color = Color.white;
        [ExposedMember]
        public float maxAlpha = 0.4f;
        [ExposedMember]
        public float thickness = 1f;
        [ExposedMember]
        public float fadeSpeed = 10f;
        public float period = 10f;
        [ExposedMember]
        public string orbitType = "spice";
        [ExposedMember]
        public bool neverSuppress = false;
        [ExposedMember]
        public bool onlyOrbitParent = false;
        [ExposedMember]
        public bool neverTooClose = false;
        [ExposedMember]
        public double parentMass = 0.0;
        [ExposedMember]
        public float viewDistanceFactor = 80f;

        private WeakSystemObject _orbitParent;

        public OrbitLine(SystemObject parent, string id, int segments) : base(parent, id) {
            this.segments = segments;
            alpha = new DependentState<float>(0f);
            orbit = new OsculatingOrbit();
            lineMesh = new LineMesh(parent, parent.id + " orbit line");
        }

        [ExposedMember]
        public int segments {
            get { return _segments; }
            set {
                _segments = value;
                // Each segment has its own pair of endpoints, so 90 segments need 180 vertices,
                // with one color per vertex; both arrays are reallocated on every set.
                vertices = new Vector3[value * 2];
                colors = new Color[vertices.Length];
            }
        }

        [ExposedMember]
        public KeplerianOrbit keplerianOrbit {
            get { return orbit.keplerianOrbit; }
            set { orbit.keplerianOrbit = value; }
        }

        private SystemObject orbitParent {
            get { return _orbitParent; }
            set { _orbitParent = value; }
        }

        public override string TypeName() {
            return "OrbitLine";
        }

        public static new OrbitLine Parse(XmlElement rootElem, SystemObject parentSystemObject) {
            string id = XmlParser.ParseStringAttribute("id", rootElem, string.Empty);
            int segments = XmlParser.ParseIntAttribute("segments", rootElem, 90);

            // No component is created without a parent system object or with 3 or fewer segments;
            // an absent segments attribute means 90.
            if (parentSystemObject != null && segments > 3) {
                OrbitLine orbitLine = new OrbitLine(parentSystemObject, id, segments);
                orbitLine.Parse(rootElem);
                return orbitLine;
            } else {
                return null;
            }
        }

        public override void Parse(XmlElement rootElem) {
            // Each attribute defaults to the field's current value, except orbitType and period,
            // which fall back to "spice" and 10. A null element skips all parsing, including
            // base.Parse.
            if (rootElem != null) {
                color = XmlParser.ParseColorAttribute("color", rootElem, color);
                maxAlpha = XmlParser.ParseFloatAttribute("maxAlpha", rootElem, maxAlpha);
                fadeSpeed = XmlParser.ParseFloatAttribute("fadeSpeed", rootElem, fadeSpeed);
                neverSuppress = XmlParser.ParseBoolAttribute("neverSuppress", rootElem, neverSuppress);
                onlyOrbitParent = XmlParser.ParseBoolAttribute("onlyOrbitParent", rootElem, onlyOrbitParent);
                neverTooClose = XmlParser.ParseBoolAttribute("neverTooClose", rootElem, neverTooClose);
                parentMass = XmlParser.ParseDoubleAttribute("parentMass", rootElem, parentMass);
                orbitType = XmlParser.ParseStringAttribute("orbitType", rootElem, "spice");
                period = XmlParser.ParseFloatAttribute("period", rootElem, 10f);
                viewDistanceFactor = XmlParser.ParseFloatAttribute("viewDistanceFactor", rootElem, viewDistanceFactor);

                base.Parse(rootElem);
            }
        }

        protected override void Dispose(bool disposing) {
            if (!disposed) {
                if (disposing) {
                    // Disposes the owned LineMesh and drops references before the base marks the
                    // object disposed.
                    orbitParent = null;
                    alpha = null;
                    orbit = null;
                    if (lineMesh != null)
                        lineMesh.Dispose();
                    lineMesh = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary> Calculates the orbit of parent around orbitParent and creates an elliptical path in space. </summary>
        public override void PostCameraUpdate(Camera.Camera explorerCamera) {
            // For the non-left eye of a stereo pair, the partner camera keys the stored alpha and
            // the highlight test, so both eyes share one fade value.
            Camera.Camera inUseCamera = explorerCamera.isUsingStereoscopic && !explorerCamera.isLeftEye ? explorerCamera.stereoPartner : explorerCamera;
            float deltaTime = Common.Time.DeltaTimeManager.dt;

            bool wantVisible = explorerCamera.settings.doShowOrbitLines;
            if (!parent.animationIsActive)
                wantVisible = false;

            if (!doRender || parent.isSuppressed[explorerCamera])
                wantVisible = false;
            if(!neverTooClose) {
                // Distance times tan(half the field of view) is the half-height of the view at the
                // body. With a radius of 1, a factor of 80 and a 60-degree view, the line hides
                // within about 139 units, unless the local-position term is larger.
                if (parent.distanceToCamera[explorerCamera] * Mathf.Tan(explorerCamera.fieldOfView / 2f * Mathf.Deg2Rad) <= Math.Max(parent.localPosition.magnitude / 10000.0, parent.objectRadius * viewDistanceFactor))
                    wantVisible = false;
            }
            float thisAlpha = alpha[inUseCamera];
            
            if (wantVisible || neverSuppress) {
                if (!parent.isUnapproachable && (parent.isHighlighted[inUseCamera] || SelectionManager.Get().selected == parent)) {
                    // Mathf.Lerp clamps its factor to 0..1, so with fadeSpeed 10 and dt 0.016 the
                    // alpha closes 16% of the gap each frame, and a frame of 0.1 s or more jumps
                    // straight to the target.
                    thisAlpha = Mathf.Lerp(thisAlpha, 1f, fadeSpeed * deltaTime);
                } else {
                    // The usual target is maxAlpha times the application multiplier, further
                    // scaled by disabledAlphaModifier for unapproachable bodies.
                    float mulAlpha = Application._maxAlphaMultiplier;
                    if (parent.isUnapproachable) {
                        thisAlpha = Mathf.Lerp(thisAlpha, maxAlpha * mulAlpha * explorerCamera.settings.disabledAlphaModifier, fadeSpeed * deltaTime);
                    } else {
                        thisAlpha = Mathf.Lerp(thisAlpha, maxAlpha * mulAlpha, fadeSpeed * deltaTime);
                    }
                }

            } else {
                thisAlpha = Mathf.Lerp(thisAlpha, 0f, fadeSpeed * deltaTime);
            }

            // At 0.01 or below, the mesh is disabled and no orbit is computed.
            if (thisAlpha > 0.01f) {
                // Establish the parent
                orbitParent = parent.parent != null ? parent.parent : parent;
                // The focus is the body's own parent, or the body itself when it has none, which
                // makes the relative vectors below zero.
                if(orbitParent == null) {
                    lineMesh.enabled = false;
                    return;
                }
                lineMesh.enabled = true;
                if(keplerianOrbit != null && orbitType == "keplerian") {
                    orbit.eccentricity = keplerianOrbit.eccentricity;
                    orbit.isKeplerian = true;
                }
                // A positive parentMass replaces the focus's objectMass as the central mass.
                orbit.UpdateFromStateVector(parent.worldPosition - orbitParent.worldPosition,
                    parent.worldVelocity - orbitParent.worldVelocity, parentMass > 0.0 ? parentMass : orbitParent.objectMass);

                if(orbit.isValid) {
                    // The current alpha is written into the exposed color field itself, and every
                    // vertex color below starts from it.
                    color.a = thisAlpha;
                    if (orbit.isCircular || orbit.isElliptical || orbit.isKeplerian) {

                        // Sample i sits at offset π(1 − cos(iπ/n)) from orbit.theta; with n = 90,
                        // i = 1 gives about 0.0019 rad and i = 45 gives π, so samples crowd near
                        // both ends of the turn.
                        for (int i = 0; i < _segments; i++) {
                            // Bias around periapsis.
                            double theta = Math.PI * (1.0 - Math.Cos((double)i / _segments * Math.PI)) + orbit.theta;

                            // Vertices are relative to this body, not the parent, in every
                            // branch.
                            Vector3d newposition = orbitParent.worldPosition - parent.worldPosition;
                            float ix = 0f;

                            if (orbitType == "keplerian") {
                                newposition += orbit.EllipticalRadialVectorFromKeplerianOrbit(keplerianOrbit, theta);
                                ix = (float)i / _segments;
                            } else {
                                newposition += orbit.EllipticalRadialVectorFromGeometricAngle(theta);
                                ix = (float)i / _segments;
                            }
                            vertices[i * 2] = newposition;
                            colors[i * 2] = color;
                            // Alpha ramps as ix × 0.6 + 0.4, from 40% of the line alpha at the
                            // first sample to just under full at the last.
                            colors[i * 2].a *= ix * 0.6f + 0.4f;

                            // Vertex 2i − 1 ends segment i − 1 at the point where segment i
                            // starts, so neighbouring segments join.
                            if (i > 0) {
                                vertices[i * 2 - 1] = vertices[i * 2];
                                colors[i * 2 - 1] = colors[i * 2];
                            }
                        }
                        // The last slot ends the final segment back at the first sample, with the
                        // unramped color, closing the loop.
                        vertices[_segments * 2 - 1] = vertices[0];
                        colors[_segments * 2 - 1] = color;

                    } else if (orbit.isParabolic) {
                        // The angle f steps from 0 by 2π/n, so the closing vertex written after
                        // the loop sits just short of 2π, while alpha ramps with i/n from 0.
                        double dt = 2.0 * Math.PI / _segments;
                        double f = 0.0;
                        for (int i = 0; i < _segments; i++) {
                            Vector3d newposition = orbitParent.worldPosition - parent.worldPosition;
                            // Both ends are nudged by a tiny fraction of a step; the far end
                            // (i == _segments) is written after the loop.
                            if (i == 0) {
                                newposition += orbit.ParabolicRadialVectorFromGeometricAngle(f + dt * 1e-5);
                            } else if (i == _segments) {
                                newposition += orbit.ParabolicRadialVectorFromGeometricAngle(f - dt * 1e-5);
                            } else {
                                newposition += orbit.ParabolicRadialVectorFromGeometricAngle(f);
                            }

                            vertices[i * 2] = newposition;
                            colors[i * 2] = color;
                            colors[i * 2].a *= (float)i / _segments;
                            if (i > 0) {
                                vertices[i * 2 - 1] = vertices[i * 2];
                                colors[i * 2 - 1] = colors[i * 2];
                            }
                            f += dt;
                        }
                        vertices[_segments * 2 - 1] = orbitParent.worldPosition - parent.worldPosition + orbit.ParabolicRadialVectorFromGeometricAngle(f - dt * 1e-5);
                        colors[_segments * 2 - 1] = color;

                    } else if (orbit.isHyperbolic) {
                        // With e = 2, acos(1/e) is π/3, so f starts at π/3, steps by (2π − 2π/3)/n
                        // and ends just short of 5π/3.
                        double assympotic_f = Math.Acos(1.0 / orbit.eccentricity);
                        double dt = (2.0 * Math.PI - 2.0 * assympotic_f) / _segments;
                        double f = assympotic_f;
                        for (int i = 0; i < _segments; i++) {
                            Vector3d newposition = orbitParent.worldPosition - parent.worldPosition;
                            if (i == 0) {
                                newposition += orbit.HyperbolicRadialVectorFromGeometricAngle(f + dt * 1e-5);
                            } else if (i == _segments) {
                                newposition += orbit.HyperbolicRadialVectorFromGeometricAngle(f - dt * 1e-5);
                            } else {
                                newposition += orbit.HyperbolicRadialVectorFromGeometricAngle(f);
                            }
                            vertices[i * 2] = newposition;
                            colors[i * 2] = color;
                            colors[i * 2].a *= (float)i / _segments;
                            if (i > 0) {
                                vertices[i * 2 - 1] = vertices[i * 2];
                                colors[i * 2 - 1] = colors[i * 2];
                            }
                            f += dt;
                        }
                        vertices[_segments * 2 - 1] = orbitParent.worldPosition - parent.worldPosition + orbit.HyperbolicRadialVectorFromGeometricAngle(f - dt * 1e-5);
                        colors[_segments * 2 - 1] = color;
                    }
                }

                // When the orbit is invalid or matches none of the shapes, the arrays keep their
                // previous contents and are still passed to the mesh.
                lineMesh.SetVertices(ref vertices, ref colors);
                lineMesh.width = thickness;
                lineMesh.PostCameraUpdate(explorerCamera);
            } else {
                lineMesh.enabled = false;
            }
            // The value is saved after both the drawn and the faded-out branch, so easing resumes
            // from it next frame.
            alpha[inUseCamera] = thisAlpha;
        }
    }
}
