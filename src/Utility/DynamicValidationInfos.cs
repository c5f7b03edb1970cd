/*
 * Holds one retrieved item as Id, Value and XPath. Static helpers select items by Id and compare
 * two item lists by value only.
 */
using System;
using System.Collections.Generic;
using CalraVia.Core.Exceptions;
using System.Linq;
using CalraVia.SVM.Localization;

namespace CalraVia.SVM.Utility {
    /// <summary>
    /// This class represents the structure that contains all the information to validate every single item(id,value,xpath)
    /// </summary>
    internal class DynamicValidationInfos {

        internal string Id { get; set; }

        internal string Value { get; set; }

        internal string XPath { get; set; }

        /// <summary>
        /// XPath is left null by this constructor.
        /// </summary>
        internal DynamicValidationInfos(string id, string value) {
            this.Id = id;
            this.Value = value;
        }

        internal DynamicValidationInfos(string id, string value, string xpath) {
            this.Id = id;
            this.Value = value;
            this.XPath = xpath;
        }

        internal static List<DynamicValidationInfos> GetValidationInfoById(string id,List<DynamicValidationInfos> infos) {
            // A null Id returns the given list itself unfiltered; otherwise a new list of items
            // with exactly that Id is returned.
            if (id == null) {
                return(infos);
            }
            else {
                IEnumerable<DynamicValidationInfos> v = infos.Where(info => (id).Equals(info.Id));
                return v.ToList();
            }
        }

        internal static DynamicValidationInfos GetSingleValidationInfoById(string id,List<DynamicValidationInfos> infos) {
            if (infos == null)
            {
                return(null);
            }
            if (id == null) {
                // A null Id can identify an item only when the list holds just one.
                if (infos.Count == 1) {
                    return (infos[0]);
                }
                else {
                    return (null);
                }
            }
            else {
                IEnumerable<DynamicValidationInfos> v = infos.Where(info => (id).Equals(info.Id));
                List<DynamicValidationInfos> r = v.ToList();
                // Exactly one item must carry the Id; no match or several matches both give null.
                if ((r == null) || (r.Count != 1)) {
                    return (null);
                }
                else {
                    return (r[0]);
                }
            }
        }

        /// <summary>
        /// Items match through DynamicValidationInfosComparer, which compares Value only. Returned
        /// items come from values, so they keep their own Id and XPath. With reference {"a","b"}
        /// and values {"b","c","c"}, except gives ["c"] and intersect gives ["b"]; LINQ set
        /// operations drop duplicates.
        /// </summary>
        internal static List<DynamicValidationInfos> CompareList(List<DynamicValidationInfos> reference,List<DynamicValidationInfos> values,bool except)
        {
            List<DynamicValidationInfos> finalList;
            var comparer = new DynamicValidationInfosComparer();
            if (except)
            {
                IEnumerable<DynamicValidationInfos> result = values.Except(reference, comparer);
                finalList = result.ToList();
            }
            else
            {
                IEnumerable<DynamicValidationInfos> result = values.Intersect(reference, comparer);
                finalList = result.ToList();
            }
            return finalList;
        }
    }
}
