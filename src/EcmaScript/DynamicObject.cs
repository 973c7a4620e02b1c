using System.Collections;

namespace EcmaScript {
	/// <summary> An object of named attributes that scripts read and write. </summary>
	public class DynamicObject {
		private Hashtable attributes = new Hashtable();

		/// <summary> The attribute's value, or null when it is missing. </summary>
		public object this[string name] {
			get { return attributes[name]; }
			set { attributes[name] = value; }
		}

		public object GetAttribute(string name) {
			return attributes[name];
		}

		public bool HasAttribute(string name) {
			return attributes.ContainsKey(name);
		}

		public IDictionary GetDictionary() {
			return attributes;
		}
	}
}
