/*
 * Pairs a string value with a dictionary of named extra values read by key.
 */
using System.Collections.Generic;
using CalraVia.Core.Exceptions;

namespace CalraVia.SVM.Utility
{
    /// <summary>
    /// This class represents an attribute's xml node "Value" with its attributes 
    /// </summary>
    public class XmlValueWithAdditionalInfos
    {
        private readonly string _value;
        private readonly Dictionary<string, string> _dictAdditionalInfos;

        public XmlValueWithAdditionalInfos(string value)
        {
            this._value = value;
            this._dictAdditionalInfos = new Dictionary<string, string>();
        }

        /// <summary>
        /// Dictionary.Add throws on a key already present, so each key can be added once.
        /// </summary>
        public void AddAdditionalInfo(string key, string value)
        {
            this._dictAdditionalInfos.Add(key, value);
        }

        public string GetValue()
        {
            return this._value;
        }

        public string GetAdditionalValue(string key)
        {
            // The indexer throws KeyNotFoundException for a key never added.
            return this._dictAdditionalInfos[key];
        }
    }
}
