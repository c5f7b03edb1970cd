/*
 * Base for a precondition test on XML. Check selects elements with the XPath in Leaf and passes
 * only when at least one element matches and SpecificCheckControl accepts every one of them.
 * Subclasses override that per-element test, or Check itself.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

namespace CalraVia.SVM.Model.Controls
{
    internal class BaseControl
    {
        protected readonly string Leaf;
        protected readonly string Value;
        protected readonly bool Not;

        internal BaseControl(string leaf, string value, string not)
        {
            Leaf = leaf;
            Value = value;
            // Only the exact string "1" sets Not; null, "0" and "true" all leave it false.
            Not = not != null && not == "1";
        }

        internal bool Check(XElement inputElement)
        {
            IEnumerable<XElement> elTest = inputElement.XPathSelectElements(Leaf);
            return Check(elTest);
        }

        internal bool Check(XDocument prjXml)
        {
            IEnumerable<XElement> elTest = prjXml.XPathSelectElements(Leaf);
            return Check(elTest);
        }

        protected virtual bool Check(IEnumerable<XElement> elTest)
        {
            if (!elTest.GetEnumerator().MoveNext())
                return false;

            bool readCheck = true;
            var elementsEnumerator = elTest.GetEnumerator();
            while (elementsEnumerator.MoveNext())
            {
                // Once one element fails, && stops calling SpecificCheckControl, though the loop
                // still walks the remaining elements.
                readCheck = readCheck && (SpecificCheckControl(elementsEnumerator.Current));
            }
            return readCheck;
        }

        protected virtual bool SpecificCheckControl(XElement testElement)
        {
            return false;
        }

    }
}
