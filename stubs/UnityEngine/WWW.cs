// Stand-in for Unity's WWW download: fetched at once, file:// URLs from disk and http(s) through
// HttpClient; bytes on success, error on failure.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine {
	public class WWW {
		public byte[] bytes;
		public string error;

		public WWW(string url) {
			try {
				if (url.StartsWith("file://")) {
					bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				} else {
					using (HttpClient client = new HttpClient()) {
						bytes = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
					}
				}
			} catch (Exception x) {
				error = x.Message;
			}
		}
	}
}
