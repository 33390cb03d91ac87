/*
 * Checks two wrappers: WordWrap ends every line, the last too, with Environment.NewLine;
 * CharacterWrap joins lines with \n and adds none at the end.
 */
using System;
using Xunit;

public class TextWrapperTests
{
	[Fact]
	public void WordWrapBreaksAtTheLastSpaceBeforeTheWidth()
	{
		string nl = Environment.NewLine;
		Assert.Equal("the quick" + nl + "brown fox" + nl, TextWrapper.WordWrap("the quick brown fox", 10));
		Assert.Equal("abcde" + nl + "fghij" + nl, TextWrapper.WordWrap("abcdefghij", 5));
	}

	[Fact]
	public void CharacterWrapBreaksLongLinesAndKeepsShortOnes()
	{
		Assert.Equal("one\ntwo", TextWrapper.CharacterWrap("one\ntwo", 10));
		// The space at the break starts the second line.
		Assert.Equal("the quick\n brown fox", TextWrapper.CharacterWrap("the quick brown fox", 11));
		Assert.Equal("abcde\nfghij\nkl", TextWrapper.CharacterWrap("abcdefghijkl", 5));
	}
}
