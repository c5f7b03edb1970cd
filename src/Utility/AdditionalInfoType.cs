namespace CalraVia.SVM.Utility
{
    /// <summary>
    /// Where an AdditionalInfo reads its value: an attribute or a subnode of the item.
    /// </summary>
    internal enum AdditionalInfoType
    {
        Attribute,
        SubNode
    }
}
