// Stand-in for the NBidi bidirectional-text library: LogicalToVisual reverses each run of right-to-left letters (Hebrew, Arabic; spaces and
// punctuation between two of them belong to the run), leaves the rest, and drops the direction marks (LRM, RLM) that src prefixes.
using System;
using System.Text;

namespace NBidi
{
    public static class NBidi
    {
        public static string LogicalToVisual(string logical)
        {
            string text = logical.Replace("\u200E", "").Replace("\u200F", "");
            StringBuilder visual = new StringBuilder(text.Length);
            int i = 0;
            while (i < text.Length)
            {
                if (!IsRightToLeft(text[i]))
                {
                    visual.Append(text[i++]);
                    continue;
                }
                int end = i;
                for (int j = i + 1; j < text.Length && (IsRightToLeft(text[j]) || IsNeutral(text[j])); j++)
                {
                    if (IsRightToLeft(text[j]))
                    {
                        end = j;
                    }
                }
                char[] run = text.ToCharArray(i, end - i + 1);
                Array.Reverse(run);
                visual.Append(run);
                i = end + 1;
            }
            return visual.ToString();
        }

        static bool IsRightToLeft(char c)
        {
            return !char.IsDigit(c) && ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFC'));
        }

        static bool IsNeutral(char c)
        {
            return c == ' ' || char.IsPunctuation(c);
        }
    }
}
