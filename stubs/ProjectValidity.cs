// Stand-in for CalraVia.Core.Validation.ProjectsValidity of the CalraVia.Core assembly, which is had nowhere:
// the findings that a rule returns.
using System.Collections.Generic;

namespace CalraVia.Core.Validation.ProjectsValidity
{
    public enum Severity
    {
        NoSeverity,
        Warning,
        Error
    }

    public class ValidityItem
    {
        public Severity Severity { get; set; }
        public string ItemValidityDescription { get; set; }
        public string Leaf { get; set; }
        public string DataSource { get; set; }
        public string RelativeLeaf { get; set; }
        public string ItemId { get; set; }
        public string AbsolutePath { get; set; }
    }

    public class ProjectValidity : List<ValidityItem>
    {
    }
}
