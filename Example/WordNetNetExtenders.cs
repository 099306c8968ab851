 /*
  * Adds a MakeString extension that renders a SynSet as its comma-joined words, its part-of-speech
  * key in brackets, then its definition.
  */
 using System;
 using System.Linq;
 using System.Text;
 using Wnlib;

namespace Example
{
  public static class WordNetNetExtenders
  {

    public static string MakeString(this SynSet sense)
    {
      var b = new StringBuilder();
      b.Append(String.Join(", ", sense.words.Select(n => n.word).ToArray()));
      b.Append(" [");
      b.Append(sense.pos.key);
      b.Append("] - ");
      b.Append(sense.defn);

      return b.ToString();
    }



  }
}
