using System;
using System.Collections.Generic;
using Common;
using EcmaScript;
using Explorer.Camera;

namespace Explorer.Objects {
    /// <summary>
    /// A body of the scene: its place and motion relative to its parent, its size and mass, and its
    /// state for each camera.
    /// </summary>
    public class SystemObject : Object, IIdentifiable {
        private string _id;

        public SystemObject parent;
        [ExposedMember]
        public Vector3d localPosition = Vector3d.zero;
        [ExposedMember]
        public Vector3d localVelocity = Vector3d.zero;
        [ExposedMember]
        public float objectRadius;
        [ExposedMember]
        public double objectMass;
        [ExposedMember]
        public bool animationIsActive = true;
        [ExposedMember]
        public bool isUnapproachable;
        [ExposedMember]
        public bool forceSuppress;

        public DependentState<bool> isSuppressed = new DependentState<bool>(false);
        public DependentState<bool> isHighlighted = new DependentState<bool>(false);
        public DependentState<double> distanceToCamera = new DependentState<double>(0.0);
        public double distanceToMainCamera;

        /// <summary> Every body made, by id; a body made later under the same id takes its place. </summary>
        public static Dictionary<string, WeakSystemObject> library = new Dictionary<string, WeakSystemObject>();

        public SystemObject(string id, SystemObject parent) {
            _id = id;
            this.parent = parent;
            library[id] = this;
        }

        public string id { get { return _id; } }

        public Vector3d worldPosition {
            get { return parent == null ? localPosition : parent.worldPosition + localPosition; }
        }

        public Vector3d worldVelocity {
            get { return parent == null ? localVelocity : parent.worldVelocity + localVelocity; }
        }

        /// <summary> Works out the body's distance and suppression for this camera. </summary>
        public override void PreCameraUpdate(Camera.Camera explorerCamera) {
            double distance = (worldPosition - explorerCamera.position).magnitude;
            distanceToCamera[explorerCamera] = distance;
            if (explorerCamera == Camera.Camera.main)
                distanceToMainCamera = distance;
            isSuppressed[explorerCamera] = forceSuppress;
        }
    }

    /// <summary> A reference to a system object that does not keep it alive. </summary>
    public class WeakSystemObject {
        private WeakReference<SystemObject> reference;

        public WeakSystemObject(SystemObject systemObject) {
            reference = new WeakReference<SystemObject>(systemObject);
        }

        public static implicit operator SystemObject(WeakSystemObject weak) {
            SystemObject systemObject = null;
            if (weak != null)
                weak.reference.TryGetTarget(out systemObject);
            return systemObject;
        }

        public static implicit operator WeakSystemObject(SystemObject systemObject) {
            return systemObject == null ? null : new WeakSystemObject(systemObject);
        }
    }
}
