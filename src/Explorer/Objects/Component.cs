using Common;
using Common.Xml;
using EcmaScript;

namespace Explorer.Objects {
    /// <summary> A part that belongs to a system object, such as its orbit line or view frustum. </summary>
    public class Component : Object, IIdentifiable {
        private string _id;

        public SystemObject parent;
        [ExposedMember]
        public bool isActive = true;

        public Component(SystemObject parent, string id) {
            this.parent = parent;
            _id = id;
        }

        public string id { get { return _id; } }

        public virtual string TypeName() {
            return "Component";
        }

        /// <summary> Reads the object's attributes, then joins each set that "sets" names. </summary>
        public override void Parse(XmlElement rootElem) {
            base.Parse(rootElem);
            foreach (string set in sets) {
                if (set != string.Empty)
                    ObjectSetManager.Get().CreateOrGetObjectSet(set).AddComponent(this);
            }
        }

        [ExposedFunction]
        public virtual void Show() {
            doRender = true;
        }

        [ExposedFunction]
        public virtual void Hide() {
            doRender = false;
        }

        public void ForceHide() {
            Hide();
        }
    }
}
