/*
 * Wraps text to a column width. WordWrap splits the input on Environment.NewLine and breaks long
 * lines at whitespace through BreakLine, ending every output line with a newline, the last one
 * included. CharacterWrap splits on '\n', uses its own break search and leaves the final chunk
 * unterminated. A width below 1 returns the text unchanged.
 */
using System;
using System.Text;

public class TextWrapper
{
	
    #region Methods
    #region WordWrap

    public static string WordWrap(string text, int width)
    {
        int pos, next;
        StringBuilder sb = new StringBuilder();

        // Lucidity check
        if (width < 1)
		{
            return text;
		}
		
        // Parse each line of text
        for (pos = 0; pos < text.Length; pos = next)
        {
            // Find end of line
            int eol = text.IndexOf(Environment.NewLine, pos);
			
            if (eol == -1)
                next = eol = text.Length;
            else
                next = eol + Environment.NewLine.Length;

            // Copy this line of text, breaking into smaller lines as needed
            if (eol > pos)
            {
                do
                {
                    int len = eol - pos;

                    // BreakLine may read text[pos + width]; that index is valid because this
                    // branch runs only when the line is longer than width. For example, "hello
                    // world" at width 7 breaks after "hello", the space is skipped, and the result
                    // is "hello", newline, "world", newline.
                    if (len > width)
                    {
                        len = BreakLine(text, pos, width);
                    }

                    sb.Append(text, pos, len);
                    sb.Append(Environment.NewLine);

                    // Trim whitespace following break
                    pos += len;

                    while (pos < eol && Char.IsWhiteSpace(text[pos]))
						pos++;
				
                } while (eol > pos);
            }
            else sb.Append(Environment.NewLine); // Empty line
        }

        return sb.ToString();
    }

    #endregion

    #region CharacterWrap

    public static string CharacterWrap(string text, int width)
    {
        int pos, next;
        StringBuilder sb = new StringBuilder();

        // Lucidity check
        if (width < 1)
            return text;

        // Parse each line of text
        for (pos = 0; pos < text.Length; pos = next)
        {
            // Find end of line
            int eol = text.IndexOf('\n', pos);

            if (eol != -1 && eol - pos <= width)
            {
                next = eol + 1;
                sb.Append(text, pos, eol - pos);
                sb.Append('\n');
            }
            else
            {
                if ((text.Length - pos) <= width)
                {
                    sb.Append(text, pos, text.Length - pos);
                    break;
                }

                // Starts one short of the width and, if that falls inside a word, backs up to the
                // word's start. "hello world" at width 7 yields "hello\n world", keeping the
                // leading space on the next chunk.
                next = pos + width - 1;

                if (!Char.IsWhiteSpace(text[next]))
                {
                    if (!Char.IsWhiteSpace(text[next - 1]))
                    {
                        next--;

                        while (next >= (pos + 1) && !Char.IsWhiteSpace(text[next - 1]))
                            next--;
                    }
                    else if (next < (text.Length - 1) && !Char.IsWhiteSpace(text[next + 1]))
                        next--;

                    // A word longer than the width is cut at the width.
                    if (next <= pos)
                        next = pos + width;
                }

                sb.Append(text, pos, next - pos);
                sb.Append('\n');
            }
        }

        return sb.ToString();
    }

    #endregion

    #region BreakLine

    /// <summary>
    /// Returns the length of the first chunk by scanning back from offset max to whitespace, then
    /// back over that whitespace run so trailing spaces are dropped. If there is no whitespace in
    /// range, it cuts hard at max.
    /// </summary>
    private static int BreakLine(string text, int pos, int max)
    {
        int i = max;

        // Find a space to break line before
        while (i >= 0 && !Char.IsWhiteSpace(text[pos + i]))
		{
			i--;
		}
		
        if (i < 0)
            return max;

        // Deal with excess spaces
        while (i >= 0 && Char.IsWhiteSpace(text[pos + i]))
		{
			i--;
		}
		
        return i + 1;
    }

    #endregion
    #endregion
}
