/*
 * Wraps a device type string with value equality so it can key hash tables such as
 * Localize.DeviceTypeResourceManagers, whose ContainsKey relies on these Equals and GetHashCode
 * overrides. Two identifiers are equal when both DeviceType values are null or the strings match
 * by ordinal comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalraVia.SVM.Model
{
    public class DeviceTypeIdentifier
    {
        public DeviceTypeIdentifier()
        {
            DeviceType = null;
        }

        public DeviceTypeIdentifier(string deviceType)
        {
            DeviceType = deviceType;
        }

        public string DeviceType { get; set; }

        public override string ToString()
        {
            return DeviceType;
        }

        public override bool Equals(object obj)
        {
            if(!(obj is DeviceTypeIdentifier))
            {
                return false;
            }
            DeviceTypeIdentifier inVal = obj as DeviceTypeIdentifier;

            // Two nulls count as equal and exactly one null counts as different, which also keeps
            // DeviceType.Equals from being called on null.
            if (inVal.DeviceType == null && DeviceType == null)
                return true;
            if (inVal.DeviceType == null || DeviceType == null)
                return false;
            return DeviceType.Equals(inVal.DeviceType);
        }

        public override int GetHashCode()
        {
            // Null maps to hash 0, which agrees with treating two null types as equal.
            return DeviceType == null ? 0 : DeviceType.GetHashCode();
        }

        public class EqualityComparer : IEqualityComparer<DeviceTypeIdentifier>
        {

            bool IEqualityComparer<DeviceTypeIdentifier>.Equals(DeviceTypeIdentifier x, DeviceTypeIdentifier y)
            {
                return x.Equals(y);
            }

            int IEqualityComparer<DeviceTypeIdentifier>.GetHashCode(DeviceTypeIdentifier obj)
            {
                return base.GetHashCode();
            }
        }
    }
}
