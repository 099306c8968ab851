/*
 * Finds the synsets tagged in the gloss of a given synset. GetGlossSynSets checks GlossCache,
 * finds the synset's path in index.byid.tab, and scans the wnword and wncoll standoff XML files
 * for struct blocks with a matching id. Each block's wnsk sense key is mapped to an offset through
 * index.sense, which is loaded once per instance, and to a part of speech from its digit after
 * '%'.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Configuration;
using System.Linq;

namespace WordNetGlossTagLibrary.Net
{
	public class WordNetGloss
	{
		private WordNetClasses.WN Wn {get; set;}
		// Both paths are read from the config file on each use, so that paths saved while the
		// program runs apply at once.
		private string GlossStandoffDirectory {
			get {
				return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["glossTagStandoffDirectory"].Value;
			}
		}
		
		private string WordNetDirectory {
			get {
				return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["wordNetDirectory"].Value;
			}
		}
		
		/// <summary>
		/// Filled from index.sense on the first GetOffsetByWNSK call and kept for the life of this
		/// instance.
		/// </summary>
		private Dictionary<string,string> SenseKeyToOffsetMapping {get; set;}
		
		public WordNetGloss () 
		{
			Wn = new WordNetClasses.WN(WordNetDirectory);
		}
		
		public List<SynSetInfo> GetGlossSynSets(long offset, Wnlib.PartOfSpeech pos) {
			// The key leaves Word null; since Equals compares Word, it only matches keys stored by
			// this method, which also leave Word null.
			List<SynSetInfo>  cacheInfo = GlossCache.Get(new SynSetInfo {Offset=offset, Pos = pos });
			if(cacheInfo != null) {
				return cacheInfo;
			}
			
			List<SynSetInfo> ss = new List<SynSetInfo>();
			// The pos symbol followed by the offset padded to eight digits, so offset 1740 gives
			// 00001740 after the symbol.
			string synsetOffset = pos.symbol + offset.ToString("D8");
			string extendedPath = GetExtendedPath(synsetOffset);
			if(extendedPath == null) {
				return null;
			}
			
			List<SynSetInfo> ssFromWnWord = GetSynsetsFromXmlFile(GlossStandoffDirectory + extendedPath,"wnword", synsetOffset);
			List<SynSetInfo> ssFromWnColl = GetSynsetsFromXmlFile(GlossStandoffDirectory + extendedPath,"wncoll", synsetOffset);
			if(ssFromWnWord != null) {
				ss.AddRange(ssFromWnWord);
			}
			if(ssFromWnColl != null) {
				ss.AddRange(ssFromWnColl);
			}
			// Keeps the first entry per distinct offset, in order of first appearance; wnword
			// entries precede wncoll ones, so they win when both share an offset.
			var offsets = ss.Select(n => {return n.Offset;}).Distinct();
			List<SynSetInfo> distinctSs = new List<SynSetInfo>();
			foreach(long distinctOffset in offsets) {
				distinctSs.Add(ss.First(n => n.Offset == distinctOffset));
			}
			// Empty results are not cached, so a synset with no tags is rescanned on every call.
			if(distinctSs != null && distinctSs.Count > 0) {
				GlossCache.Put(new SynSetInfo {Offset=offset, Pos = pos },distinctSs);
			}
			return distinctSs;
		}

		/// <summary>
		/// The loop has no exit test: at end of file ReadLine returns null, Trim throws, and the
		/// catch returns what was collected; a missing file likewise yields an empty list.
		/// </summary>
		private List<SynSetInfo> GetSynsetsFromXmlFile(string extFullPath, string xmlFileType, string synsetOffset) {
			List<SynSetInfo> ss = new List<SynSetInfo>();
			StreamReader reader = null;
			string wnsk = null;
			long synsetid = -1;
			Wnlib.PartOfSpeech pos = null;
			try {
				reader = File.OpenText(extFullPath + "-" + xmlFileType + ".xml");
				string xmlBuffer = "";
				bool parsing = false;
				while (true) {
					string line=reader.ReadLine().Trim();
					if(line.StartsWith("<struct") && line.Contains("id=\""+synsetOffset)) {
						xmlBuffer=line+"\n";
						parsing=true;
					}
					if(parsing) {
						xmlBuffer = xmlBuffer + line + "\n";
						if(line.StartsWith("</struct>")) {
							parsing = false;
							// An entry is added only if the block has a wnsk key that index.sense
							// maps to an offset and whose part-of-speech digit is known.
							wnsk = GetWnsk(xmlBuffer);
							if(wnsk != null) {
								synsetid = GetOffsetByWNSK(wnsk);
								if(synsetid != -1) {
									pos = GetPOSByWNSK(wnsk);
									if(pos != null) {
										ss.Add(new SynSetInfo {Offset=synsetid, Pos=pos,Word=wnsk.Split('%')[0]});
									}
								}
							}
						}
					}
				}
			} catch(Exception) {
			} finally {
				if (reader != null) {
					reader.Close();
				}
			}
			return ss;
		}
		
		/// <summary>
		/// Builds a COORDS search through GetCoords and returns the first sense in it whose hereiam
		/// equals offset, or null.
		/// </summary>
		private Wnlib.SynSet GetSynSet(long offset, Wnlib.PartOfSpeech pos, string word) {
			List<Wnlib.Search> v = new List<Wnlib.Search>();
			bool b;
			Wnlib.SearchSet outss = null;
			string po = pos.key;
			
			GetCoords(word,po,out b,out outss,ref v);
			
			foreach(Wnlib.Search s in v) {
				foreach(Wnlib.SynSet ss in s.senses) {
					if(ss.hereiam == offset) {
						return ss;
					}
				}
			}
			return null;
		}
		
		private static void GetCoords(string wrd, string p, out bool b, 
                out Wnlib.SearchSet outss, ref List<Wnlib.Search> list) {
            Wnlib.PartOfSpeech pos = Wnlib.PartOfSpeech.of(p);
            Wnlib.SearchSet ss = Wnlib.WNDB.is_defined(wrd, pos);
            AddSearchFor(wrd, pos, ref list, "COORDS");
            b = ss.NonEmpty;
            outss = ss;
        }
		
		private static void AddSearchFor(string wrd, Wnlib.PartOfSpeech pos,
               ref List<Wnlib.Search> list, string schtype) {
            Wnlib.SearchType type = new Wnlib.SearchType(false, schtype);
            Wnlib.Search s = new Wnlib.Search(wrd, false, pos, type, 0);
            list.Add(s);
        }

		private Wnlib.PartOfSpeech GetPOSByWNSK(string senseKey) {
			string[] parts = senseKey.Split('%');
			// The digit after '%' selects the part of speech: 1 noun, 2 verb, 3 adjective, 4
			// adverb, 5 adjective satellite (an adjective); any other value gives null.
			int posDigit = int.Parse(parts[1].Split(':')[0]);
			// For dog%1:05:00:: the text after '%' is 1:05:00::, whose part before ':' parses to
			// 1, a noun.
			switch(posDigit) {
				case 1: return Wnlib.PartOfSpeech.of(Wnlib.PartsOfSpeech.NOUN);
				case 2: return Wnlib.PartOfSpeech.of(Wnlib.PartsOfSpeech.VERB);
				case 3:
				case 5: return Wnlib.PartOfSpeech.of(Wnlib.PartsOfSpeech.ADJECTIVE);
				case 4: return Wnlib.PartOfSpeech.of(Wnlib.PartsOfSpeech.ADVERB);
			}
			return null;
		}
		
		/// <summary>
		/// Returns -1 when the key is absent or its offset text does not parse.
		/// </summary>
		private long GetOffsetByWNSK(string wnsk) {
			if(SenseKeyToOffsetMapping==null) {
				LoadSenseKeyToOffsetMappingCache();
			}
			
			long synsetid = -1;
			try {
				string offsetStr = SenseKeyToOffsetMapping[wnsk];
				synsetid = long.Parse(offsetStr);
			} catch(Exception) {
			}
			return synsetid;
		}
		
		/// <summary>
		/// Each line splits on spaces into key and offset text; reading stops when ReadLine returns
		/// null at end of file and Trim throws.
		/// </summary>
		private void LoadSenseKeyToOffsetMappingCache() {
			if(SenseKeyToOffsetMapping == null) {
				SenseKeyToOffsetMapping = new Dictionary<string, string>();
				StreamReader reader = null;
				try {
					reader = File.OpenText(WordNetDirectory + "index.sense");
					while(true) {
						string[] parts = reader.ReadLine().Trim().Split(' ');
						SenseKeyToOffsetMapping.Add(parts[0],parts[1]);
					}
				} catch(Exception) {
				} finally {
					if (reader != null) {
						reader.Close();
					}
				}
				
			}
		}
		
		
		/// <summary>
		/// Returns the text between value=" and the next quote after the first name="wnsk", or null
		/// if that attribute is absent.
		/// </summary>
		private string GetWnsk(string xmlBuffer) {
			string wnsk = null;
			try {
				int from, to;
				string f = "name=\"wnsk\" value=\"";
				if(xmlBuffer.Contains(f)) {
					from = xmlBuffer.IndexOf(f) + f.Length;
					to = xmlBuffer.IndexOf("\"", from);
					wnsk = xmlBuffer.Substring(from, to - from);
				}
			} catch (Exception) {
			}
			return wnsk;
		}
		
		/// <summary>
		/// Returns the first index.byid.tab line starting with synsetOffset, from its eleventh
		/// character on, for appending to GlossStandoffDirectory; null if none matches or reading
		/// fails.
		/// </summary>
		private string GetExtendedPath(string synsetOffset) {
			StreamReader reader = null;
			try {
				reader = File.OpenText(GlossStandoffDirectory + "index.byid.tab");
				string line;
				do {
					line = reader.ReadLine();
					if(line == null) {
						return null;
					}
				} while(!line.StartsWith(synsetOffset));
				return line.Substring(10);
			} catch (Exception) {
				return null;
			} finally {
				if(reader != null) {
					reader.Close();
				}
			}
		}
	}
}
