/*
 * A read-only tag set that can be tested and combined with another sequence of tags.
 */
using System.Collections.Generic;

namespace Belmera.Utils.Tags
{
    public interface ITagCollection : IReadOnlyCollection<string>
    {
        bool HasIntersection(IEnumerable<string> tags);
        bool Contains(IEnumerable<string> tags);
        IEnumerable<string> GetIntersection(IEnumerable<string> tags);
        IEnumerable<string> GetUnion(IEnumerable<string> tags);
    }
}
