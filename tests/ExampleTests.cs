using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Example;
using Wnlib;
using Xunit;

// The form's background-worker handlers, run as its workers run them, with Tests.dll.config
// pointing at /usr/share/wordnet/.
public class ExampleTests
{
  private static object RunHandler(string handler, object argument)
  {
    using (var form = new GlossTagExample())
    {
      var args = new DoWorkEventArgs(argument);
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
    Assert.Empty(Search("qwertyuiop"));
  }
}
