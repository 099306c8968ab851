/*
 * Identifies a synset by offset, part of speech and word, with value equality so it can key
 * GlossCache's dictionary.
 */
using System;

namespace WordNetGlossTagLibrary.Net
{
	public class SynSetInfo 
	{
		public long Offset {get; set;}
		public Wnlib.PartOfSpeech Pos {get; set;}
		public string Word {get; set;}
		
		public override string ToString () {
			return string.Format("[Synset: [Offset: {0}] [Pos: {1}]: Words: {2}",Offset,Pos.name,Word);
		}
		
		public override bool Equals (object obj) {
			SynSetInfo other = obj as SynSetInfo;
			if(other == null) {
				return false;
			}
			return Offset == other.Offset
				&& object.Equals(PosSymbol(Pos), PosSymbol(other.Pos))
				&& string.Equals(Word, other.Word);
		}
		
		/// <summary>
		/// Hashes only Offset, which agrees with Equals because any two equal instances have the
		/// same Offset.
		/// </summary>
		public override int GetHashCode () {
			return Offset.GetHashCode();
		}
		
		private static object PosSymbol (Wnlib.PartOfSpeech pos) {
			return ReferenceEquals(pos, null) ? null : pos.symbol;
		}
	}
}
