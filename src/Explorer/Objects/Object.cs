/*
 * Base for scene objects. Parse reads the space-separated "sets" attribute into a list of set
 * names. Empty virtual hooks let subclasses act at fixed points of each frame around the camera
 * update and rendering. Script-exposed EnableRender and DisableRender toggle the doRender flag.
 * Dispose runs the overridable Dispose(bool) and logs a failure instead of throwing, so subclasses
 * release resources by overriding Dispose(bool) and then calling the base version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Debug;
using Common.Xml;
using EcmaScript;
using Explorer.Camera;

namespace Explorer.Objects {

    public abstract class Object : IDisposable {

        protected bool disposed;

        [ExposedMember]
        public bool doRender = true; // Whether to call Render at all

        private List<string> _sets = new List<string>();

        protected Object() { }

        public virtual void Parse(XmlElement rootElem) {
            string setString = XmlParser.ParseStringAttribute("sets", rootElem, string.Empty);
            // When the sets attribute is absent, the split yields a list holding one empty string,
            // and doubled spaces also leave empty entries.
            _sets = setString.Split(new[] { ' ' }).ToList();
        }

        public virtual void Update() { }
        public virtual void PreCameraUpdate(Camera.Camera explorerCamera) { }
        public virtual void PostCameraUpdate(Camera.Camera explorerCamera) { }
        public virtual void PostRenderUpdate(Camera.Camera explorerCamera) { }
        public virtual void PostNearRenderUpdate(Camera.Camera explorerCamera) { }
        public virtual void EndOfFrameUpdate(Camera.Camera explorerCamera) { }

        public List<string> sets {
            get { return _sets; }
        }

        [ExposedFunction]
        public void EnableRender() {
            doRender = true;
        }

        [ExposedFunction]
        public void DisableRender() {
            doRender = false;
        }

        public void Dispose() {
            try {
                Dispose(true);
                GC.SuppressFinalize(this);
            } catch (Exception x) {
                // An exception from any override is logged with the type name, and with the id
                // when the object is IIdentifiable, rather than reaching the caller.
                Console.Log("Failed to dispose of " +
                    (this is IIdentifiable ? ((IIdentifiable)this).id + ", " : "") +
                    "a " + GetType().Name + ": " + x.ToString(), false);
            }
        }

        /// <summary> Generic dispose pattern. https://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx </summary>
        protected virtual void Dispose(bool disposing) {
            // The disposed flag turns repeated calls into no-ops, so an override can check it and
            // then delegate here.
            if (!disposed) {
                if (disposing) { /* Dispose managed resources */ }
                /* Dispose unmanaged resources */
                disposed = true;
            }
        }

        public bool isDisposed { get { return disposed; } }
    }
}
