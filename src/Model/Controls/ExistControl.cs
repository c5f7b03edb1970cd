/*
 * Tests only whether the XPath selects anything and ignores element values. With Not unset it
 * passes when at least one element exists; with Not set, only when none does.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace CalraVia.SVM.Model.Controls
{
    internal class ExistControl : BaseControl
    {
        internal ExistControl(string leaf, string not) : base(leaf, null, not)
        { }

        protected override bool Check(IEnumerable<XElement> elTest)
        {
            if (!elTest.GetEnumerator().MoveNext())
            {
                if (!Not)
                {
                    return false;
                }
                return true;
            }
            if (Not)
            {
                return false;
            }
            return true;
        }

    }
}
