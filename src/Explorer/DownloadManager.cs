using System;
using UnityEngine;

namespace Explorer {
    public enum DownloadQueueLocation { Immediate }

    public enum DownloadPriority { Urgent }

    /// <summary> What was asked for. </summary>
    public class Download {
        public DownloadQueueLocation location;
        public DownloadPriority priority;
        public string url;
        public object userData;
    }

    /// <summary>
    /// Fetches files for the program. An Immediate download runs at once and hands its result to
    /// onDone; a failed one is reported on the console and to onError, not to onDone.
    /// </summary>
    public class DownloadManager {
        private static DownloadManager instance;

        public static DownloadManager Get() {
            if (instance == null)
                instance = new DownloadManager();
            return instance;
        }

        public Download AddDownload(DownloadQueueLocation location, DownloadPriority priority, string url, object userData, Action<Download, WWW> onDone, Action<Download, string> onError) {
            Download download = new Download { location = location, priority = priority, url = url, userData = userData };
            WWW www = new WWW(url);
            if (string.IsNullOrEmpty(www.error)) {
                onDone(download, www);
            } else {
                Console.Log("Download of " + url + " failed: " + www.error, true);
                if (onError != null)
                    onError(download, www.error);
            }
            return download;
        }
    }
}
