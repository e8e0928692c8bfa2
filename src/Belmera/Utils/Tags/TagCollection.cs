using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Utils.Tags
{
    /// <summary>
    /// Serializable list of tags filled in the inspector.
    /// </summary>
    [Serializable]
    public class TagCollection : ITagCollection
    {
        [SerializeField]
        private List<string> _tags = new List<string>();

        public int Count => _tags.Count;

        /// <summary>
        /// True when at least one of the given tags is here; a null or empty sequence shares
        /// nothing.
        /// </summary>
        public bool HasIntersection(IEnumerable<string> tags)
        {
            return tags != null && tags.Any(_tags.Contains);
        }

        /// <summary>
        /// True when every one of the given tags is here.
        /// </summary>
        public bool Contains(IEnumerable<string> tags)
        {
            return tags == null || tags.All(_tags.Contains);
        }

        public IEnumerable<string> GetIntersection(IEnumerable<string> tags)
        {
            return _tags.Intersect(tags);
        }

        public IEnumerable<string> GetUnion(IEnumerable<string> tags)
        {
            return _tags.Union(tags);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _tags.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
