namespace Explorer {
    /// <summary> The application's settings. </summary>
    public class Application {
        private static Application instance;

        /// <summary> Scales the highest alpha of the orbit lines. </summary>
        public static float _maxAlphaMultiplier = 1f;

        public static Application Get() {
            if (instance == null)
                instance = new Application();
            return instance;
        }
    }
}
