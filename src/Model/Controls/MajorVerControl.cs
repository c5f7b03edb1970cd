/*
 * Compares as System.Version, so "1.10" is greater than "1.9"; with Not set the test becomes less
 * than or equal. A one-component string such as "2" cannot be parsed as a Version and fails the
 * element.
 */
using System;
using System.Xml.Linq;

namespace CalraVia.SVM.Model.Controls
{
    internal class MajorVerControl : BaseControl
    {
        internal MajorVerControl(string leaf, string value, string not) : base(leaf, value, not)
        { }

        protected override bool SpecificCheckControl(XElement testElement)
        {
            try
            {

                if (Not)
                {
                    return !(new Version(testElement.Value) > new Version(Value));
                }
                return (new Version(testElement.Value) > new Version(Value));

            }
            catch
            {
                return false;
            }
        }
    }
}
