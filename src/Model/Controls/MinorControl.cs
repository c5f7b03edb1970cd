/*
 * Integer counterpart of MajorControl: passes when every selected element is below Value, or, with
 * Not set, at least Value. A non-integer on either side fails the element.
 */
using System;
using System.Xml.Linq;

namespace CalraVia.SVM.Model.Controls
{
    internal class MinorControl : BaseControl
    {
        internal MinorControl(string leaf, string value, string not) : base(leaf, value, not)
        { }

        protected override bool SpecificCheckControl(XElement testElement)
        {
            try
            {
                if (Not)
                {
                    return (Int32.Parse(testElement.Value) >= Int32.Parse(Value));
                }
                return (Int32.Parse(testElement.Value) < Int32.Parse(Value));
            }
            catch
            {
                return false;
            }
        }
    }
}
