namespace Explorer {
    /// <summary> The application's settings. </summary>
    public class Application {
        private static Application instance;

        /// <summary> Scales the highest alpha of the orbit lines. </summary>
        public static float _maxAlphaMultiplier = 1f;

        /// <summary> Where $SERVERURL points: the content server, or a file:// folder. </summary>
        public string serverUrl = "http://localhost";

        public string ProcessUrl(string url) {
            return url.Replace("$SERVERURL", serverUrl);
        }

        public static Application Get() {
            if (instance == null)
                instance = new Application();
            return instance;
        }
    }
}
