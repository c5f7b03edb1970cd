/*
 * Passes when every selected element, read as an integer, is greater than Value, or with Not set
 * is at most Value. For example, with Value "10", an element "12" passes, and with Not it fails.
 */
using System;
using System.Xml.Linq;

namespace CalraVia.SVM.Model.Controls
{
    internal class MajorControl : BaseControl
    {
        internal MajorControl(string leaf, string value, string not) : base(leaf, value, not)
        { }

        protected override bool SpecificCheckControl(XElement testElement)
        {
            // Text on either side that is not an integer, or that overflows, makes the element
            // fail whatever Not is set to.
            try
            {
                if (Not)
                {
                    return (Int32.Parse(testElement.Value) <= Int32.Parse(Value));
                }
                return (Int32.Parse(testElement.Value) > Int32.Parse(Value));
            }
            catch
            {
                return false;
            }

        }
    }
}
