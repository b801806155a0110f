/*
 * Breaks long strings into display lines: Wrap joins WordWrap's lines with newlines, and
 * TruncateWrap cuts a string to 15 characters ending in a suffix. WordWrap chops text with no
 * spaces or newlines into fixed chunks and fills other paragraphs word by word.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// for longer text rendering
public static class BasicWrap
{
    public static string TruncateWrap(string original, int charLength = 10, string end = "...")
    {
        if (original.Length > 15 - end.Length)
        {
            // With the default "...", a 20-character string becomes its first 12 characters plus
            // "...".
            return original.Substring(0, 15 - end.Length) + end;
        }
        return original;
    }
    public static string Wrap(string original, int charLength = 15)
    {
        List<string> lines = WordWrap(original, charLength);
        return string.Join("\n", lines.ToArray());
    }
    

    public static List<string> WordWrap(string input, int maxCharacters)
    {
        List<string> lines = new List<string>();

        var isSingleWord = input.Contains(" ") == false && input.Contains("\n") == false;
        if (isSingleWord)
        {
            for (int i = 0; i < input.Length; i += maxCharacters)
            {
                // "abcdefghij" with 4 gives "abcd", "efgh", "ij".
                lines.Add(input.Substring(i, Mathf.Min(maxCharacters, input.Length - i)));
            }
            return lines;
        }

        String[] paragraphs = input.Split('\n');
 
        foreach (String paragraph in paragraphs)
        {
            String[] words = paragraph.Split(' ');
 
            string currentLine = string.Empty;
 
            foreach (string currentWord in words)
            {
                // The length includes the trailing space already added after each word.
                if ((currentLine + currentWord).Length > maxCharacters)
                {
                    lines.Add(currentLine.Trim());
                    currentLine = string.Empty;
                }
 
                currentLine += string.Format("{0} ", currentWord);
            }
            // Trim drops the trailing space left after the last word.
            if (currentLine.Length > 0)
                lines.Add(currentLine.Trim());
        }

 
        return lines;
    }
}
