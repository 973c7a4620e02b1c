/*
 * Named group of system objects and components that scripts can switch off and on together. The
 * Disable and Enable calls set forceSuppress on each system object, or set isActive and call
 * ForceHide or Show on each component. They return how many members they touched, and the All
 * variants do both and return the sum. AddSystemObject and AddComponent skip members already
 * present, but the lists are public and can also be changed directly.
 */
using System.Collections.Generic;
using Common;
using EcmaScript;

namespace Explorer.Objects {
    public class ObjectSet {
        public string name = string.Empty;
        public List<SystemObject> systemObjects;
        public List<Component> components;

        public ObjectSet(string name) {
            this.name = name;
            systemObjects = new List<SystemObject>();
            components = new List<Component>();
        }

        [ExposedFunction]
        public int DisableSystemObjects() {
            foreach (SystemObject systemObject in systemObjects) {
                systemObject.forceSuppress = true;
            }
            return systemObjects.Count;
        }

        [ExposedFunction]
        public int EnableSystemObjects() {
            foreach (SystemObject systemObject in systemObjects) {
                systemObject.forceSuppress = false;
            }
            return systemObjects.Count;
        }

        [ExposedFunction]
        public int DisableComponents() {
            foreach (Component component in components) {
                component.isActive = false;
                // The component is marked inactive before it is hidden, and EnableComponents
                // mirrors this by activating before calling Show.
                component.ForceHide();
            }
            return components.Count;
        }

        [ExposedFunction]
        public int EnableComponents() {
            foreach (Component component in components) {
                component.isActive = true;
                component.Show();
            }
            return components.Count;
        }

        [ExposedFunction]
        public int DisableAll() {
            DisableSystemObjects();
            DisableComponents();
            // The sum counts both lists: for example, 3 components and 2 system objects return 5.
            return components.Count + systemObjects.Count;
        }

        [ExposedFunction]
        public int EnableAll() {
            EnableSystemObjects();
            EnableComponents();
            return components.Count + systemObjects.Count;
        }

        public void AddSystemObject(SystemObject obj) {
            // Contains compares by equality and scans the list, so adding the same object twice
            // leaves a single entry.
            if (!systemObjects.Contains(obj)) {
                systemObjects.Add(obj);
            }
        }

        public void RemoveSystemObject(SystemObject obj) {
            if (systemObjects.Contains(obj)) {
                systemObjects.Remove(obj);
            }
        }

        public void AddComponent(Component comp) {
            if(!components.Contains(comp)) {
                components.Add(comp);
            }
        }

        public void RemoveComponent(Component comp) {
            if (components.Contains(comp)) {
                components.Remove(comp);
            }
        }
    }
}
