using System.Collections.Generic;

namespace Explorer.Camera {
    /// <summary> What a camera shows. </summary>
    public class CameraSettings {
        public bool doShowOrbitLines = true;
        public bool doShowViewFrustums = true;
        public float disabledAlphaModifier = 0.5f;
    }

    /// <summary>
    /// A camera of the show: where it is and how it looks. The first camera made is the main one
    /// unless another is set.
    /// </summary>
    public class Camera {
        public static Camera main;

        public Vector3d position = Vector3d.zero;
        public float fieldOfView = 60f;
        public bool isUsingStereoscopic;
        public bool isLeftEye = true;
        public Camera stereoPartner;
        public CameraSettings settings = new CameraSettings();

        public Camera() {
            if (main == null)
                main = this;
        }
    }

    /// <summary> A value kept per camera; a camera not yet seen reads the default. </summary>
    public class DependentState<T> {
        private T defaultValue;
        private Dictionary<Camera, T> values = new Dictionary<Camera, T>();

        public DependentState(T defaultValue) {
            this.defaultValue = defaultValue;
        }

        public T this[Camera camera] {
            get { return values.TryGetValue(camera, out T value) ? value : defaultValue; }
            set { values[camera] = value; }
        }
    }
}
