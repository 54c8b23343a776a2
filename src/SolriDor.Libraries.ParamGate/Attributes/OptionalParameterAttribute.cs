namespace SolriDor.Libraries.ParamGate.Attributes
{
    using System;
    using System.Globalization;
    using Exceptions;

    /// <summary>
    /// Specifies that a parameter is optional for the associated property, and no exception should be thrown if not found in the parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class OptionalParameterAttribute : ParamGateAttributeBase
    {
        /// <summary>
        /// Gets or sets the name of the parameter. Not specifying a parameter name will default to the property name.
        /// </summary>
        /// <value>The name of the parameter, if it's different than the property name.</value>
        public string ParameterName { get; set; }

        /// <summary>
        /// Gets or sets whether the associated property should be used as the default. A default property is the property that can be set with non-keyed values.
        /// </summary>
        /// <value><code>true</code> if the associated parameter should be used as the default; otherwise, <code>false</code>.</value>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Verifies that a given parameter meets the validation rules.
        /// </summary>
        /// <param name="parameterName">Name of the parameter to evaluate.</param>
        /// <param name="parameterValue">The value of the parameter to evaluate. Will be <code>null</code> if this parameter had no associated values.</param>
        public override void ValidateParameter(string parameterName, object parameterValue)
        {
        }

        /// <summary>
        /// Validates the given attribute.
        /// </summary>
        /// <exception cref="SolriDor.Libraries.ParamGate.Exceptions.ParamGateException">If the attribute itself is misconfigured.</exception>
        public override void ValidateAttribute()
        {
            // Same rule as for expected parameters: empty falls back to the property name, and
            // only whitespace or control characters are rejected.
            if (!string.IsNullOrEmpty(this.ParameterName))
            {
                if (this.ParameterName.IndexOfAny(new[] { ' ', '\r', '\t', '\0', '\n' }) > -1)
                {
                    throw new ParamGateException(CultureInfo.CurrentCulture, "Parameter name '{0}' is invalid", this.ParameterName);
                }
            }
        }
    }
}
