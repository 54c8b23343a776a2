namespace SolriDor.Libraries.ParamGate.Attributes
{
    using System;

    /// <summary>
    /// Provides an abstract base class for attributes used to describe parameters in a parameter container class.
    /// </summary>
    public abstract class ParamGateAttributeBase : Attribute
    {
        /// <summary>
        /// Validates the given attribute.
        /// </summary>
        /// <exception cref="SolriDor.Libraries.ParamGate.Exceptions.ParamGateException">If the attribute itself is misconfigured.</exception>
        public abstract void ValidateAttribute();

        /// <summary>
        /// Verifies that a given parameter meets the validation rules.
        /// </summary>
        /// <param name="parameterName">Name of the parameter to evaluate.</param>
        /// <param name="parameterValue">The value of the parameter to evaluate. Will be <code>null</code> if this parameter had no associated values.</param>
        /// <exception cref="SolriDor.Libraries.ParamGate.Exceptions.ParameterValidationException">If the parameter or its value does not meet the validation rules.</exception>
        public abstract void ValidateParameter(string parameterName, object parameterValue);
    }
}
