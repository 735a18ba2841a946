// Stand-in for the Arabic Support asset's ArabicFixer: joins Arabic letters into their connected shapes and lays each line out right to left for text drawn left to right.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupportNew
{
    public static class ArabicFixer
    {
        private const char FirstLetter = '\u0621';
        private const char Tatweel = '\u0640';
        private const char Lam = '\u0644';
        private const string LamAlefPartners = "\u0622\u0623\u0625\u0627";
        private const int FirstLamAlef = 0xFEF5;
        private const int FirstShape = 0xFE80;
        private const string Mirrored = "()[]{}<>";

        // For each letter from U+0621 to U+064A, its number of shapes in Arabic Presentation Forms-B:
        // 1 never joins, 2 joins only the letter before it, 4 joins both sides, 0 has no shapes there.
        private static readonly int[] ShapeCounts =
        {
            1, 2, 2, 2, 2, 4, 2, 4, 2, 4, 4, 4, 4, 4, 2, 2, 2, 2, 4, 4, 4,
            4, 4, 4, 4, 4, 0, 0, 0, 0, 0, 0, 4, 4, 4, 4, 4, 4, 4, 2, 2, 4
        };

        // Letter -> its isolated shape; the final, initial and medial shapes follow it in that order.
        private static readonly Dictionary<char, int> IsolatedShapes = BuildIsolatedShapes();

        public static string Fix(string text)
        {
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = ToVisualOrder(Shape(lines[i]));
            }
            return string.Join("\n", lines);
        }

        private static Dictionary<char, int> BuildIsolatedShapes()
        {
            var shapes = new Dictionary<char, int>();
            int next = FirstShape;
            for (int i = 0; i < ShapeCounts.Length; i++)
            {
                if (ShapeCounts[i] > 0)
                {
                    shapes[(char)(FirstLetter + i)] = next;
                    next += ShapeCounts[i];
                }
            }
            return shapes;
        }

        private static string Shape(string line)
        {
            var shaped = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (!IsolatedShapes.ContainsKey(c))
                {
                    shaped.Append(c);
                    continue;
                }
                char prev = Neighbour(line, i, -1);
                bool joinsPrev = JoinsNext(prev) && ShapeCount(c) >= 2;
                int partner = i + 1 < line.Length ? LamAlefPartners.IndexOf(line[i + 1]) : -1;
                if (c == Lam && partner >= 0)
                {
                    shaped.Append((char)(FirstLamAlef + 2 * partner + (joinsPrev ? 1 : 0)));
                    i++;
                    continue;
                }
                bool joinsNext = JoinsNext(c) && JoinsPrev(Neighbour(line, i, 1));
                int form = joinsPrev ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0);
                shaped.Append((char)(IsolatedShapes[c] + form));
            }
            return shaped.ToString();
        }

        // The nearest character in the given direction, stepping over vowel marks; '\0' at the line's end.
        private static char Neighbour(string line, int index, int step)
        {
            for (int i = index + step; i >= 0 && i < line.Length; i += step)
            {
                if (!IsVowelMark(line[i]))
                {
                    return line[i];
                }
            }
            return '\0';
        }

        private static bool IsVowelMark(char c)
        {
            return (c >= '\u064B' && c <= '\u065F') || c == '\u0670';
        }

        private static int ShapeCount(char c)
        {
            int index = c - FirstLetter;
            return index >= 0 && index < ShapeCounts.Length ? ShapeCounts[index] : 0;
        }

        private static bool JoinsPrev(char c)
        {
            return c == Tatweel || ShapeCount(c) >= 2;
        }

        private static bool JoinsNext(char c)
        {
            return c == Tatweel || ShapeCount(c) == 4;
        }

        // Reverses the line for right-to-left reading, keeping runs of digits and non-Arabic letters in their own order.
        private static string ToVisualOrder(string line)
        {
            var visual = new StringBuilder();
            int end = line.Length;
            while (end > 0)
            {
                int start = end;
                while (start > 0 && IsLeftToRight(line[start - 1]))
                {
                    start--;
                }
                if (start < end)
                {
                    visual.Append(line, start, end - start);
                    end = start;
                    continue;
                }
                char c = line[end - 1];
                int mirror = Mirrored.IndexOf(c);
                visual.Append(mirror >= 0 ? Mirrored[mirror ^ 1] : c);
                end--;
            }
            return visual.ToString();
        }

        private static bool IsLeftToRight(char c)
        {
            bool arabic = (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
            return char.IsDigit(c) || (char.IsLetter(c) && !arabic);
        }
    }
}
