// Stand-in for the WordNet library (namespaces Wnlib and WordNetClasses) that no package registry
// serves. It reads the WordNet 3.0 database files (index.* and data.*) and holds only the members
// that this project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WordNetClasses
{
  public class WN
  {
    internal static string Folder;

    /// <summary>
    /// Sets the folder that Wnlib.WNDB reads the database from when it is first used.
    /// </summary>
    public WN(string folder)
    {
      Folder = folder;
    }
  }
}

namespace Wnlib
{
  public enum PartsOfSpeech { NOUN, VERB, ADJECTIVE, ADVERB }

  public class PartOfSpeech
  {
    private static readonly PartOfSpeech[] All =
    {
      new PartOfSpeech("noun", "n"), new PartOfSpeech("verb", "v"),
      new PartOfSpeech("adj", "a"), new PartOfSpeech("adv", "r")
    };

    // name and key are both the suffix of the part's database files; symbol is the letter that
    // synset ids begin with.
    public readonly string name, key, symbol;

    private PartOfSpeech(string name, string symbol)
    {
      this.name = key = name;
      this.symbol = symbol;
    }

    public static PartOfSpeech of(PartsOfSpeech pos)
    {
      return All[(int) pos];
    }

    public static PartOfSpeech of(string key)
    {
      return All.First(p => p.key == key);
    }
  }

  /// <summary>
  /// The database. Its first use reads the index files from the folder set by WordNetClasses.WN,
  /// so a wrong folder makes that use throw TypeInitializationException.
  /// </summary>
  public static class WNDB
  {
    // Per part of speech, each word of its index file to the offsets of its senses, in order.
    private static readonly Dictionary<PartOfSpeech, Dictionary<string, long[]>> Index;

    static WNDB()
    {
      Index = Enum.GetValues(typeof(PartsOfSpeech)).Cast<PartsOfSpeech>().Select(PartOfSpeech.of)
        .ToDictionary(pos => pos, pos => File.ReadLines(FilePath("index.", pos))
          .Where(line => !line.StartsWith(" "))
          .Select(line => line.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries))
          // The offsets are the last fields, as many as the synset count in the third field.
          .ToDictionary(fields => fields[0],
                        fields => fields.Skip(fields.Length - int.Parse(fields[2])).Select(long.Parse).ToArray()));
    }

    public static SearchSet is_defined(string word, PartOfSpeech pos)
    {
      return new SearchSet { NonEmpty = Offsets(word, pos).Length > 0 };
    }

    /// <summary>
    /// The offsets of the word's senses; the word is looked up in lower case with '_' for a space.
    /// </summary>
    internal static long[] Offsets(string word, PartOfSpeech pos)
    {
      long[] offsets;
      return Index[pos].TryGetValue(word.ToLowerInvariant().Replace(' ', '_'), out offsets) ? offsets : new long[0];
    }

    internal static SynSet ReadSynSet(long offset, PartOfSpeech pos)
    {
      // An offset is the byte position of the synset's line in the data file.
      using (var reader = new StreamReader(FilePath("data.", pos)))
      {
        reader.BaseStream.Seek(offset, SeekOrigin.Begin);
        return new SynSet(reader.ReadLine(), pos);
      }
    }

    private static string FilePath(string prefix, PartOfSpeech pos)
    {
      return Path.Combine(WordNetClasses.WN.Folder, prefix + pos.key);
    }
  }

  public class SearchSet
  {
    public bool NonEmpty;
  }

  public class SearchType
  {
    // The search type is not used: a Search here only lists the senses of its word.
    public SearchType(bool reverse, string name)
    {
    }
  }

  public class Search
  {
    public readonly List<SynSet> senses;

    public Search(string word, bool morphs, PartOfSpeech pos, SearchType type, int whichSense)
    {
      senses = WNDB.Offsets(word, pos).Select(offset => WNDB.ReadSynSet(offset, pos)).ToList();
    }
  }

  public class SynSet
  {
    public readonly long hereiam;
    public readonly PartOfSpeech pos;
    public readonly List<Lexeme> words;
    public readonly string defn;

    /// <summary>
    /// Parses a data file line: offset, lexicographer file, synset type, the word count in
    /// hexadecimal, each word followed by its lexical id, the pointers, then '|' and the gloss.
    /// </summary>
    internal SynSet(string line, PartOfSpeech pos)
    {
      var bar = line.IndexOf('|');
      var fields = line.Substring(0, bar).Split(' ');
      hereiam = long.Parse(fields[0]);
      this.pos = pos;
      words = Enumerable.Range(0, Convert.ToInt32(fields[3], 16))
        .Select(i => new Lexeme { word = fields[4 + 2 * i] }).ToList();
      defn = line.Substring(bar + 1).Trim();
    }
  }

  public class Lexeme
  {
    public string word;
  }
}
