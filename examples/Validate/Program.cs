/*
 * Runs every applicable rule of a rule file against a project file and prints each finding; exits
 * with 2 on wrong arguments, 1 on a BTException, else 0.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Linq;
using CalraVia.Core.Exceptions;
using CalraVia.SVM.Factory;

// Validates a device project against a rule file: dotnet run --project examples/Validate -- RULES.xml PROJECT.xml
if (args.Length != 2)
{
    Console.Error.WriteLine("usage: Validate RULES.xml PROJECT.xml");
    return 2;
}
try
{
    var rules = new XmlDocument();
    rules.Load(args[0]);
    var project = new XmlDocument();
    project.Load(args[1]);
    // The project is read twice because CheckIfCanBeApplied takes an XDocument while Validate
    // takes an XmlDocument.
    var projectXml = XDocument.Load(args[1]);
    var factory = new RuleFactory();
    foreach (XmlNode node in rules.DocumentElement.ChildNodes)
    {
        // Comments, whitespace and other non-element children of the rule root are skipped, so
        // they never reach the factory.
        if (node.NodeType != XmlNodeType.Element)
            continue;
        var rule = factory.GetRule(node.Name, node);
        if (!rule.CheckIfCanBeApplied(projectXml))
            continue;
        foreach (var item in rule.Validate(project, new Hashtable()))
            Console.WriteLine("{0} {1} {2} {3}: {4}", node.Name, item.Severity, item.ItemId, item.AbsolutePath, item.ItemValidityDescription);
    }
    return 0;
}
catch (BTException e)
{
    Console.WriteLine(e.Message);
    return 1;
}
