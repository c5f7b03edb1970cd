/*
 * ValidationItem groups an XML document to validate with its device type and a Guid, and
 * DeviceIdentifier adds a device id to a device type. Two DeviceIdentifiers are equal only when
 * both DeviceType and DeviceId match, with nulls on both sides counting as equal.
 */
using System.Xml;
using System;

namespace CalraVia.SVM.Model
{
    public class ValidationItem
    {
        public XmlDocument XmlToValidate { get; set; }
        public DeviceTypeIdentifier DeviceType { get; set; }
        public Guid Guid { get; set; }
    }

    public class DeviceIdentifier : DeviceTypeIdentifier
    {
        public DeviceIdentifier(string deviceType, string deviceId) : base(deviceType)
        {
            DeviceId = deviceId;
        }

        public string DeviceId { get; set; }

        public override string ToString()
        {
            // ToString gives the device id, not the type that the base class returns.
            return DeviceId;
        }

        public override bool Equals(object obj)
        {
            if(!(obj is DeviceIdentifier))
            {
                return false;
            }
            DeviceIdentifier inVal = obj as DeviceIdentifier;
            if(!base.Equals(obj))
            {
                return false;
            }
            if (inVal.DeviceId == null && DeviceId == null)
                return true;
            if (inVal.DeviceId == null || DeviceId == null)
                return false;
            return DeviceId.Equals(inVal.DeviceId);
        }

        public override int GetHashCode()
        {
            // Hashing on DeviceType alone stays consistent with Equals, because equal identifiers
            // always share a DeviceType; identifiers that differ only by id simply share a hash.
            return base.GetHashCode();
        }
    }
}
