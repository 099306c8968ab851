/*
 * Holds a bounded map from a SynSetInfo key to its gloss synsets. Get re-inserts a hit before
 * returning it; Put replaces any entry for the key and, when full, removes the first enumerated
 * key.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace WordNetGlossTagLibrary.Net
{
	internal static class GlossCache
	{
		private static Dictionary<SynSetInfo,List<SynSetInfo>> Cache {get; set;}
		private static int MaxEntries { 
			get {
				try {
					// The limit comes from the cacheSize app setting; a missing or unparsable
					// value falls back to 10.
					return int.Parse(ConfigurationSettings.AppSettings["cacheSize"]);
				} catch {
					return 10;
				}
			}
		}

		
		static GlossCache() {
			Cache = new Dictionary<SynSetInfo, List<SynSetInfo>>();
		}
		
		public static List<SynSetInfo> Get (SynSetInfo key)
		{
			if(Cache.ContainsKey(key)) {
				List<SynSetInfo> ss = Cache[key];
				Cache.Remove(key);
				Cache.Add(key, ss);
				return ss;
			}
			return null;
		}
		
		public static void Put (SynSetInfo key, List<SynSetInfo> value)
		{
			if(Cache.ContainsKey(key)) {
				Cache.Remove(key);
			}
			
			if(Cache.Count >= MaxEntries) {
				Cache.Remove(Cache.Keys.First());
			}
			Cache[key] = value;
		}
	}
}
