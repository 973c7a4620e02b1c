/*
 * Process-wide registry that maps set names to ObjectSet instances and is created on the first
 * call to Get. Names are unique keys. AddObjectSet returns null for a name already taken,
 * CreateOrGetObjectSet returns the stored set or a new one, and RemoveObjectSet drops the entry
 * without touching the set's members.
 */
using System.Collections.Generic;
using Common;
using EcmaScript;

namespace Explorer.Objects {
    /// <summary> A singleton manager for object sets. </summary>
    public class ObjectSetManager {
        static ObjectSetManager instance = null;

        Dictionary<string, ObjectSet> objectSets;

        private ObjectSetManager() {
            objectSets = new Dictionary<string, ObjectSet>();
        }

        public static ObjectSetManager Get() {
            if (instance == null)
                instance = new ObjectSetManager();
            return instance;
        }

        public ObjectSet AddObjectSet(string name) {
            // A null name makes Dictionary.ContainsKey throw ArgumentNullException, as it does in
            // every method here.
            if (!objectSets.ContainsKey(name)) {
                ObjectSet objectSet = new ObjectSet(name);
                objectSets.Add(name, objectSet);
                return objectSet;
            } else {
                return null;
            }
        }

        public bool ContainSet(string name) {
            if (objectSets.ContainsKey(name)) {
                return true;
            }
            return false;
        }

        public ObjectSet GetObjectSet(string name) {
            if(objectSets.ContainsKey(name)) {
                return objectSets[name];
            }
            return null;
        }

        /// <returns> The ObjectSet associated with this name. </returns>
        public ObjectSet CreateOrGetObjectSet(string name) {
            if (objectSets.ContainsKey(name)) {
                return objectSets[name];
            } else {
                // This branch is reached only when the name is absent, so AddObjectSet cannot
                // return null here and this method always yields a set.
                return AddObjectSet(name);
            }
        }

        public bool RemoveObjectSet(string name) {
            if (objectSets.ContainsKey(name)) {
                objectSets.Remove(name);
                return true;
            } else {
                return false;
            }
        }
    }
}
