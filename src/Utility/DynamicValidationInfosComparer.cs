using System.Collections.Generic;
using CalraVia.Core.Exceptions;

namespace CalraVia.SVM.Utility
{
    /// <summary>
    /// This class describe how to compare two objects of the "DynamicValidationInfos" class
    /// </summary>
    internal class DynamicValidationInfosComparer: IEqualityComparer<DynamicValidationInfos> 
    {

        public bool Equals(DynamicValidationInfos x, DynamicValidationInfos y)
        {
            // Two infos are equal when their values match; Id and XPath are ignored.
            return x.Value.Equals(y.Value);
        }

        public int GetHashCode(DynamicValidationInfos obj)
        {
            // This returns the comparer's own hash, the same for every item, so LINQ set
            // operations fall back to Equals on every pair.
            return base.GetHashCode();
        }
    }
}
