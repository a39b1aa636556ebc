/*
 * Collects non-null, non-empty strings in insertion order and joins them with carets, so "a" then
 * "b" gives "a^b".
 */
using System.Collections.Generic;
using System.Linq;

namespace BravaTor
{
    public class SynList
    {
        private List<string> _StringValueList = new List<string>();

        public void Add(string new_string)
        {
            if (!string.IsNullOrEmpty(new_string)) _StringValueList.Add(new_string);
        }

        public override string ToString()
        {
            // An empty list yields an empty string.
            return string.Join('^'.ToString(), _StringValueList.ToArray());
        }
    }
}
