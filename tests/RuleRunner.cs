using System.Collections;
using System.Xml;
using System.Xml.Linq;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Factory;
using CalraVia.SVM.Model.RulesImplementation;
using Xunit;

// Localize keeps process-wide resource managers, which some tests set.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalraVia.SVM.Tests
{
    /// <summary>
    /// Joins RuleFactory, the rule's controls and Validate as the example program does.
    /// </summary>
    internal static class RuleRunner
    {
        internal static Rule Build(string ruleXml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(ruleXml);
            return new RuleFactory().GetRule(doc.DocumentElement.Name, doc.DocumentElement);
        }

        /// <summary>
        /// The findings of the rule on the project, or null when its controls keep it from applying.
        /// </summary>
        internal static ProjectValidity Run(string ruleXml, string projectXml, Hashtable leafDescriptions = null)
        {
            var rule = Build(ruleXml);
            if (!rule.CheckIfCanBeApplied(XDocument.Parse(projectXml)))
                return null;
            var project = new XmlDocument();
            project.LoadXml(projectXml);
            return rule.Validate(project, leafDescriptions ?? new Hashtable());
        }
    }
}
