namespace Explorer {
    /// <summary> The program's console; its lines go to the host's log. </summary>
    public class Console {
        private static Console instance;

        public static Console Get() {
            if (instance == null)
                instance = new Console();
            return instance;
        }

        public static void Log(string text, bool isError) {
            Get().Write(text, isError);
        }

        public void Write(string text, bool isError) {
            if (isError)
                UnityEngine.Debug.LogError(text);
            else
                UnityEngine.Debug.Log(text);
        }
    }
}
