using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine
{
    /// <summary>
    /// Joins segments that share end points (as the comparer matches them) into polylines. A
    /// segment may be met in either direction. A chain that closes on itself ends with its first
    /// point repeated.
    /// </summary>
    public class MergedLines<T>
    {
        public interface ILine
        {
            T From { get; }

            T To { get; }
        }

        private readonly List<ILine> _lines;
        private readonly IEqualityComparer<T> _comparer;

        public MergedLines(IEnumerable<ILine> lines, IEqualityComparer<T> comparer)
        {
            _lines = lines.ToList();
            _comparer = comparer;
        }

        public IEnumerable<List<T>> GetLines()
        {
            var byEnd = new Dictionary<T, List<int>>(_comparer);
            for (int i = 0; i < _lines.Count; i++)
            {
                foreach (var end in new[] { _lines[i].From, _lines[i].To })
                {
                    if (!byEnd.TryGetValue(end, out var list))
                    {
                        byEnd[end] = list = new List<int>();
                    }
                    list.Add(i);
                }
            }
            var used = new bool[_lines.Count];
            for (int i = 0; i < _lines.Count; i++)
            {
                if (used[i])
                {
                    continue;
                }
                used[i] = true;
                var chain = new LinkedList<T>(new[] { _lines[i].From, _lines[i].To });
                Extend(chain, byEnd, used, atEnd: true);
                Extend(chain, byEnd, used, atEnd: false);
                yield return chain.ToList();
            }
        }

        /// <summary>
        /// Walks from one end of the chain over unused segments until none continues it.
        /// </summary>
        private void Extend(LinkedList<T> chain, Dictionary<T, List<int>> byEnd, bool[] used, bool atEnd)
        {
            while (true)
            {
                var tip = atEnd ? chain.Last.Value : chain.First.Value;
                int next = byEnd[tip].FirstOrDefault(j => !used[j]);
                if (!byEnd[tip].Any(j => !used[j]))
                {
                    return;
                }
                used[next] = true;
                var other = _comparer.Equals(_lines[next].From, tip) ? _lines[next].To : _lines[next].From;
                if (atEnd)
                {
                    chain.AddLast(other);
                }
                else
                {
                    chain.AddFirst(other);
                }
            }
        }
    }
}
