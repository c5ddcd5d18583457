/*
 * Wraps an IGrouping so that key and elements come from the wrapped group, while equality and hash
 * code use the Key alone. Two layers with equal keys are equal whatever their elements. Any object
 * that is not a GroupingLayer with the same type arguments is unequal, the wrapped IGrouping
 * included.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quadezo.WindowsPhone.Framework
{
    public class GroupingLayer<TKey, TElement> : IGrouping<TKey, TElement>
    {
        private readonly IGrouping<TKey, TElement> grouping;

        public GroupingLayer(IGrouping<TKey, TElement> unit)
        {
            grouping = unit;
        }

        public TKey Key
        {
            get 
            {
                return grouping.Key;
            }
        }

        public IEnumerator<TElement> GetEnumerator()
        {
            return grouping.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return grouping.GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            var g = obj as GroupingLayer<TKey, TElement>;

            if (g != null)
            {
                return Key.Equals(g.Key);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }
    }
}
