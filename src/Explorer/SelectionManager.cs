using Explorer.Objects;

namespace Explorer {
    /// <summary> What the audience's guide has selected. </summary>
    public class SelectionManager {
        private static SelectionManager instance;

        public SystemObject selected;

        public static SelectionManager Get() {
            if (instance == null)
                instance = new SelectionManager();
            return instance;
        }
    }
}
