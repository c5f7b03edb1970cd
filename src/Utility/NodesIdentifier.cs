namespace CalraVia.SVM.Utility
{
    /// <summary>
    /// Where a rule finds its values: the Leaf inside each Item of DataSource, each item known by
    /// its Id, or the absolute Leaf alone when there is no DataSource.
    /// </summary>
    internal class NodesIdentifier
    {
        internal string DataSource { get; set; }

        internal string Item { get; set; }

        internal string Leaf { get; set; }

        internal AdditionalInfo Id { get; set; }

        /// <summary>
        /// "{dataSource}/{item}/{leaf}", or the leaf alone without a DataSource: the key of the leaf
        /// descriptions and the leaf of a finding.
        /// </summary>
        internal string GetWrongLeaf()
        {
            if (string.IsNullOrEmpty(DataSource))
                return Leaf;
            return string.Format("{0}/{1}/{2}", DataSource, Item, Leaf);
        }
    }
}
