namespace Explorer {
    /// <summary> The show's clock. </summary>
    public class TimeManager {
        private static TimeManager instance;

        /// <summary> The current time, in seconds past J2000. </summary>
        public double time;

        public static TimeManager Get() {
            if (instance == null)
                instance = new TimeManager();
            return instance;
        }
    }
}
