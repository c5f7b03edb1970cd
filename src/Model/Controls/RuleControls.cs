/*
 * Holds a rule's preconditions. Rule.CheckIfCanBeApplied applies the rule only if every control
 * passes, so an empty list lets the rule always apply.
 */
using System.Collections.Generic;

namespace CalraVia.SVM.Model.Controls
{
    internal class RuleControls
    {
        private readonly List<BaseControl> _controls;

        /// <summary>
        /// Returns the stored list itself, so changes made by a caller are seen by the rule.
        /// </summary>
        internal List<BaseControl> GetControls
        {
            get
            {
                return _controls;
            }
        }

        internal RuleControls()
        {
            _controls = new List<BaseControl>();
        }

        internal void AddControl(BaseControl control)
        {
            _controls.Add(control);
        }
    }
}
