/*
 * Publishes the attribute definitions that the CFC editor adds to the language model through
 * ProvidedAttributes. Each definition is a static instance, so other code can read or compare
 * against the very objects listed here. Each provider instance builds its own list of these shared
 * objects in the constructor.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    [TypeGuid("{68EF1932-F622-4FFD-B910-C933459E3B76}")]
    class CFCEditorAttributeProvider : IAttributeProvider
    {
        private LList<IAttribute> _attributes = new LList<IAttribute>();

        /// <summary>
        /// These four parameter attributes apply to variable inputs, reject empty or whitespace
        /// values, and require no compiler version (null).
        /// </summary>
        public static readonly CheckedStringAttribute ATTRIBUTE_PARAMETER_CATEGORY = new CheckedStringAttribute("parameterCategory", Strings.ParameterCategoryDescription, null, AttributeScope.VariableInput);
        public static readonly CheckedStringAttribute ATTRIBUTE_PARAMETER_UNIT = new CheckedStringAttribute("parameterUnit", Strings.ParameterUnitDescription, null, AttributeScope.VariableInput);
        public static readonly CheckedStringAttribute ATTRIBUTE_PARAMETER_MIN = new CheckedStringAttribute("parameterMinValue", Strings.ParameterMinDescription, null, AttributeScope.VariableInput);
        public static readonly CheckedStringAttribute ATTRIBUTE_PARAMETER_MAX = new CheckedStringAttribute("parameterMaxValue", Strings.ParameterMaxDescription, null, AttributeScope.VariableInput);
		/// <summary>
		/// The pin order attributes use POU scope instead and have the same non-empty check.
		/// </summary>
		public static readonly CheckedStringAttribute ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS = new CheckedStringAttribute("pin_presentation_order_inputs", Strings.AttributePinPresentationOrderInputs_Description, null, AttributeScope.POU);
		public static readonly CheckedStringAttribute ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS = new CheckedStringAttribute("pin_presentation_order_outputs", Strings.AttributePinPresentationOrderOutputs_Description, null, AttributeScope.POU);
	    /// <summary>
	    /// A name-only attribute with no description, scope or value check.
	    /// </summary>
	    public static readonly StringAttribute ATTRIBUTE_PROCESS_VALUE = new StringAttribute("ProcessValue");

		public CFCEditorAttributeProvider()
        {
            _attributes.Add(ATTRIBUTE_PARAMETER_CATEGORY);
            _attributes.Add(ATTRIBUTE_PARAMETER_UNIT);
            _attributes.Add(ATTRIBUTE_PARAMETER_MIN);
            _attributes.Add(ATTRIBUTE_PARAMETER_MAX);
			_attributes.Add(ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS);
			_attributes.Add(ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS);
			_attributes.Add(ATTRIBUTE_PROCESS_VALUE);
		}

        public IEnumerable<IAttribute> ProvidedAttributes
        {
            // Returns the list itself, in Add order: category, unit, min, max, input order, output
            // order, ProcessValue.
            get { return _attributes; }
        }
    }
}
