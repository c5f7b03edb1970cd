/*
 * Passes when every selected element's text equals Value by ordinal comparison, or, with Not set,
 * when every one differs; an empty selection fails.
 */
using System.Xml.Linq;

namespace CalraVia.SVM.Model.Controls
{
    internal class EqualControl : BaseControl
    {
        internal EqualControl(string leaf, string value, string not) : base(leaf, value, not)
        { }

        protected override bool SpecificCheckControl(XElement testElement)
        {
            if (!Not)
            {
                return (testElement.Value == Value);
            }
            else
            {
                return (testElement.Value != Value);
            }
        }
    }
}
