/*
 * Persian text for labels that draw characters left to right one by one: every letter becomes its
 * joined presentation form (isolated, final, initial or medial, and the lam-alef ligatures), then
 * each line is put in visual order, right to left, while runs of digits and Latin keep their
 * reading order. Text already in presentation forms is returned as it is.
 */
using System.Text;

namespace System.Collections
{
    public static class Fa
    {
        // Letter -> its isolated form. Dual-joining letters have final, initial and medial forms at
        // +1, +2 and +3; right-joining letters (rightJoining) only a final form at +1.
        const string letters = "ءآأؤإئابةتثجحخدذرزسشصضطظعغفقكلمنهوىيپچژکگی";
        static readonly int[] isolated = {
            0xFE80, 0xFE81, 0xFE83, 0xFE85, 0xFE87, 0xFE89, 0xFE8D, 0xFE8F, 0xFE93, 0xFE95, 0xFE99, 0xFE9D,
            0xFEA1, 0xFEA5, 0xFEA9, 0xFEAB, 0xFEAD, 0xFEAF, 0xFEB1, 0xFEB5, 0xFEB9, 0xFEBD, 0xFEC1, 0xFEC5,
            0xFEC9, 0xFECD, 0xFED1, 0xFED5, 0xFED9, 0xFEDD, 0xFEE1, 0xFEE5, 0xFEE9, 0xFEED, 0xFEEF, 0xFEF1,
            0xFB56, 0xFB7A, 0xFB8A, 0xFB8E, 0xFB92, 0xFBFC };
        const string rightJoining = "آأؤإادذرزةوىژ";
        // Alef after lam -> isolated lam-alef ligature (final form at +1).
        const string alefs = "آأإا";
        static readonly int[] lamAlef = { 0xFEF5, 0xFEF7, 0xFEF9, 0xFEFB };

        public static string faConvert(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            foreach (char c in s)
                if ((c >= 0xFB50 && c <= 0xFDFF) || (c >= 0xFE70 && c <= 0xFEFF))
                    return s;
            string[] lines = s.Split('\n');
            for (int i = 0; i < lines.Length; i++)
                lines[i] = Visual(Shape(lines[i]));
            return string.Join("\n", lines);
        }

        static bool JoinsNext(char c)
        {
            return c == '\u0640' || (letters.IndexOf(c) > 0 && rightJoining.IndexOf(c) < 0);
        }
        static bool JoinsPrevious(char c)
        {
            return c == '\u0640' || letters.IndexOf(c) > 0;
        }
        static char Near(string s, int i, int step)
        {
            i += step;
            return i >= 0 && i < s.Length ? s[i] : ' ';
        }

        static string Shape(string s)
        {
            var o = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                int letter = letters.IndexOf(c);
                if (letter < 0)
                {
                    o.Append(c);
                    continue;
                }
                bool joinPrevious = JoinsNext(Near(s, i, -1));
                char next = Near(s, i, 1);
                if (c == 'ل' && alefs.IndexOf(next) >= 0)
                {
                    o.Append((char)(lamAlef[alefs.IndexOf(next)] + (joinPrevious ? 1 : 0)));
                    i++;
                    continue;
                }
                bool joinNext = JoinsNext(c) && JoinsPrevious(next);
                int form = letter == 0 ? 0 : joinPrevious ? (joinNext ? 3 : 1) : (joinNext ? 2 : 0);
                o.Append((char)(isolated[letter] + form));
            }
            return o.ToString();
        }

        static bool LeftToRight(char c)
        {
            return c < 0x0590 ? char.IsLetterOrDigit(c) : (c >= '\u06F0' && c <= '\u06F9') || (c >= '\u0660' && c <= '\u0669');
        }

        static string Visual(string s)
        {
            // A neutral between two left-to-right characters belongs to their run, as in "12:05".
            bool[] ltr = new bool[s.Length];
            for (int i = 0; i < s.Length; i++)
                ltr[i] = LeftToRight(s[i]);
            for (int i = 0; i < s.Length; i++)
            {
                if (ltr[i] || s[i] >= 0x0590)
                    continue;
                int a = i - 1, b = i + 1;
                while (b < s.Length && !ltr[b] && s[b] < 0x0590) b++;
                if (a >= 0 && ltr[a] && b < s.Length && ltr[b])
                    for (int k = i; k < b; k++) ltr[k] = true;
                i = b - 1;
            }
            var o = new StringBuilder(s.Length);
            for (int i = s.Length - 1; i >= 0; i--)
            {
                if (!ltr[i])
                {
                    o.Append(s[i]);
                    continue;
                }
                int start = i;
                while (start > 0 && ltr[start - 1]) start--;
                o.Append(s, start, i - start + 1);
                i = start;
            }
            return o.ToString();
        }
    }
}
