/*
 * A dynamic value rule whose source and target comparison runs over the items chosen by a control
 * node. The control node is parsed from a mandatory subnode. The constructor passes the master and
 * slave subnode names to the DynamicValueRule base, then parses the control subnode. Validate
 * pairs each source value with the target value that has the same Id. It collects the pairs that
 * are equal (conflict) or different (dependency), and it reports each one as a ValidityItem
 * located on the target leaf.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules.DynamicValueDependencyRules;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules.ConditionedDynamicValueDependencyRules
{
	internal class ConditionedDynamicValueRule : DynamicValueRule
	{
		/// <summary>
		/// Subnode name used by the short constructor when the caller names no control subnode.
		/// </summary>
		protected const string defaultControlLeaf = "controlLeaf";
		protected ControlNode _controlNode;

		/// <summary>
		/// Contructor
		/// </summary>
		/// <param name="n">rule node</param>
		/// <param name="rtype">rule type</param>
		internal ConditionedDynamicValueRule(XmlNode n, RuleType rtype, DynamicValueRuleType dynRuleType, string masterLeaf, string slaveLeaf, string controlLeaf)
			: base(n, rtype, dynRuleType, masterLeaf, slaveLeaf)
		{
			// Any failure while reading the control subnode ends construction, so no rule object
			// exists without a control node.
			try
			{
				var tmpNode = n.SelectSingleNode(controlLeaf);
				if (tmpNode == null)
					throw new BTException(string.Format("The subnode {0} is mandatory for {1} rule", controlLeaf, rtype));

				_controlNode = RuleParser.ParseControlNode(n.SelectSingleNode(controlLeaf));
			}
			catch (System.Exception e)
			{
				// A BTException from the mandatory check or the parser passes through as is. Any
				// other exception is wrapped with the rule type in the message.
				if (e is BTException)
					throw e;
				throw new BTException(string.Format("Unable parsing {0} rule", rtype), e);
			}
		}

		internal ConditionedDynamicValueRule(XmlNode n, RuleType rtype, DynamicValueRuleType dynRuleType)
			: this(n, rtype, dynRuleType, "masterLeaf", "slaveLeaf", defaultControlLeaf)
		{

		}

		internal override ProjectValidity Validate(XmlDocument doc, System.Collections.Hashtable htLeafDescription)
		{
			var pv = new ProjectValidity();
			// The same item set chosen by the control node is handed to both retrievals, so source
			// and target values are drawn against the same items.
			var conditionedItemsToEvaluate = SVMUtility.RetrieveItemsToEvaluate(doc, _controlNode);
			var sourceValueConditioned = SVMUtility.RetrieveValuesConditioned(doc, _source, conditionedItemsToEvaluate);
			var targetValueConditioned = SVMUtility.RetrieveValuesConditioned(doc, _target, conditionedItemsToEvaluate);

			var wrongValues = new List<DynamicValidationInfos>();
			foreach (var sourceInfo in sourceValueConditioned)
			{
				// Source and target values are paired by item Id. If no target has that Id,
				// targetInfo is null and the next access throws.
				var targetInfo = targetValueConditioned.FirstOrDefault(d => d.Id == sourceInfo.Id);

				switch (dynamicValueRuleType)
				{
					case DynamicValueRuleType.DynamicValueConflict:
						// Conflict: an equal pair is an error. For example, source Id "3" value
						// "A" with target Id "3" value "A" is reported.
						if (targetInfo.Value == sourceInfo.Value)
							wrongValues.Add(new DynamicValidationInfos(targetInfo.Id, targetInfo.Value, targetInfo.XPath));
						break;
					case DynamicValueRuleType.DynamicValueDependency:
						// Dependency: any difference is an error. Source "A" with target "B" is
						// reported, and equal values pass.
						if (targetInfo.Value != sourceInfo.Value)
							wrongValues.Add(new DynamicValidationInfos(targetInfo.Id, targetInfo.Value, targetInfo.XPath));
						break;
				}
			}
			foreach (var info in wrongValues)
			{
				var wrongLeaf = GetWrongLeaf(_target);
				var vi = new ValidityItem();
				vi.Severity = GetSeverity();
				// Message arguments in order are the offending target value, the target leaf
				// description and the source value with the same Id. For the conflict example
				// above they are "A", description, "A".
				var args = new string[] { info.Value, GetLeafDescription(htLeafDescription, wrongLeaf), sourceValueConditioned.FirstOrDefault(d => d.Id == info.Id).Value };
				vi.ItemValidityDescription = GetErrorMessage(args);
				vi.DataSource = GetWrongLeafDataSource(_target);
				vi.RelativeLeaf = GetWrongLeafLeaf(_target);
				vi.ItemId = info.Id;
				vi.Leaf = GetWrongLeaf(_target);
				vi.AbsolutePath = info.XPath;
				pv.Add(vi);
			}

			return pv;
		}
	}
}
