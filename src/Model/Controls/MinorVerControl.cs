/*
 * Version counterpart of MinorControl: passes when each selected element's version is below Value,
 * for example "1.9" against "1.10", or, with Not set, at or above it. Strings that Version cannot
 * parse fail the element.
 */
using System;
using System.Xml.Linq;

namespace CalraVia.SVM.Model.Controls
{
    internal class MinorVerControl : BaseControl
    {
        internal MinorVerControl(string leaf, string value, string not) : base(leaf, value, not)
        { }

        protected override bool SpecificCheckControl(XElement testElement)
        {
            try
            {

                if (Not)
                {
                    return(new Version(testElement.Value) >= new Version(Value));
                }
                return (new Version(testElement.Value) < new Version(Value));

            }
            catch
            {
                return false;
            }
        }
    }
}
