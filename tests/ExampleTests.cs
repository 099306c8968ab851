/*
 * Tests the form's Search and ShowResults handlers by invoking them through reflection with a
 * DoWorkEventArgs and reading back its Result. Search returns pairs of display text and synset,
 * and one of those pairs is ShowResults' argument, so the second test builds on the first
 * handler's output.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Example;
using Wnlib;
using Xunit;

// The form's background-worker handlers, run as its workers run them, with Tests.dll.config
// pointing at /usr/share/wordnet/ and the sample corpus in data/.
public class ExampleTests
{
  private static object RunHandler(string handler, object argument)
  {
    // Each handler call gets a new form, which the using block disposes afterwards.
    using (var form = new GlossTagExample())
    {
      var args = new DoWorkEventArgs(argument);
      // The handler is found by name among non-public instance methods, and null is passed as its
      // sender.
      typeof(GlossTagExample).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(form, new object[] {null, args});
      return args.Result;
    }
  }

  private static List<KeyValuePair<string, SynSet>> Search(string word)
  {
    return (List<KeyValuePair<string, SynSet>>) RunHandler("Search", word);
  }

  [Fact]
  public void SearchListsTheNounSensesOfAWord()
  {
    var senses = Search("dog");

    Assert.Equal(new long[] {2084071, 10114209, 10023039, 9886220, 7676602, 3901548, 2710044},
                 senses.Select(s => s.Value.hereiam));
    Assert.Equal("dog, domestic_dog, Canis_familiaris [noun] - a member of the genus Canis (probably descended " +
                 "from the common wolf) that has been domesticated by man since prehistoric times; occurs in " +
                 "many breeds; \"the dog barked all night\"", senses[0].Key);
    // An unknown word yields an empty list rather than null.
    Assert.Empty(Search("qwertyuiop"));
  }

  [Fact]
  public void ShowResultsListsTheSynsetsLinkedFromTheGloss()
  {
    // The argument is the first pair for "dog", whose synset sits at offset 2084071.
    var lines = (List<string>) RunHandler("ShowResults", Search("dog")[0]);

    Assert.StartsWith("Bazę GlossTag przeszukano w: ", lines[0]);
    Assert.Equal("[Synset: [Offset: 2083863]: Words: Canis, genus_Canis [noun] - type genus of the Canidae: " +
                 "domestic and wild dogs; wolves; jackals", lines[3]);
    // Each line after the header is cut down to its offset, the text between the prefix and the
    // first ']'.
    Assert.Equal(new[] {"8170686", "8108972", "2083863", "2737187", "2114100", "302130", "1730910", "339934", "8101410",
                        "2114367"},
                 lines.Skip(1).Select(l => l.Split(']')[0].Substring("[Synset: [Offset: ".Length)));
  }
}
