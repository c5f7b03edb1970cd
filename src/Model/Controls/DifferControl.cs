/*
 * Passes when every selected element's text differs from Value; with Not set, every element must
 * equal Value instead, and an empty selection always fails.
 */
using System.Xml.Linq;

namespace CalraVia.SVM.Model.Controls
{
    internal class DifferControl : BaseControl
    {
        internal DifferControl(string leaf, string value, string not) : base(leaf, value, not)
        { }

        protected override bool SpecificCheckControl(XElement testElement)
        {
            if (!Not)
            {
                return (testElement.Value!=Value);
            }
            else
            {
                return (testElement.Value==Value);
            }
        }
    }
}
