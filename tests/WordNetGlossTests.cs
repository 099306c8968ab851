using System.Linq;
using Wnlib;
using WordNetGlossTagLibrary.Net;
using Xunit;

public class WordNetGlossTests
{
  private static readonly PartOfSpeech Noun = PartOfSpeech.of(PartsOfSpeech.NOUN);

  [Fact]
  public void GetGlossSynSetsReadsTheTaggedSensesOfTheGloss()
  {
    var gloss = new WordNetGloss();

    // entity: the part of speech comes from each sense key, satellite (%5) keys giving adjectives;
    // its last block has no key, and the next synset's blocks add nothing.
    Assert.Equal(new[] {"2106524 v perceive", "594621 v know", "636592 v infer", "2203380 v have",
                        "1768725 a own", "2067064 a distinct", "13954253 n existence", "2756130 a living",
                        "118238 a nonliving"},
                 gloss.GetGlossSynSets(1740, Noun).Select(s => s.Offset + " " + s.Pos.symbol + " " + s.Word));

    // dog: words and collocations merged with one entry per offset (genus_canis is Canis's synset);
    // a key that index.sense lacks is left out.
    var dog = gloss.GetGlossSynSets(2084071, Noun);
    Assert.Equal(new[] {"member", "genus", "canis", "descend", "wolf", "domesticate", "prehistoric", "occur",
                        "breed", "gray_wolf"},
                 dog.Select(s => s.Word));
    Assert.Same(dog, gloss.GetGlossSynSets(2084071, Noun));

    // A synset that index.byid.tab lacks.
    Assert.Null(gloss.GetGlossSynSets(2084072, Noun));
  }
}
