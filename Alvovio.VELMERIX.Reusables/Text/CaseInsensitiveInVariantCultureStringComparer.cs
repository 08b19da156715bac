/*
 * Orders strings with invariant-culture, case-ignoring comparison, so "apple" and "APPLE" compare
 * as 0 and null sorts before any string.
 */
using System.Collections.Generic;
using System;

namespace Alvovio.VELMERIX.Reusables.Text
{
    public class CaseInsensitiveInVariantCultureStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
