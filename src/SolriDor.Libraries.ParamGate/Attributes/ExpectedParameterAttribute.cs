namespace SolriDor.Libraries.ParamGate.Attributes
{
    using System;
    using System.Globalization;
    using Exceptions;

    /// <summary>
    /// Specifies that a parameter is expected for the associated property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ExpectedParameterAttribute : ParamGateAttributeBase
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
            // A null or empty name is allowed here because the property name is used in its place.
            if (!string.IsNullOrEmpty(this.ParameterName))
            {
                // Names with spaces or control characters are rejected; the navigator splits
                // arguments on whitespace by way of the shell, so such a name could never be
                // matched as a key.
                if (this.ParameterName.IndexOfAny(new[] { ' ', '\r', '\t', '\0', '\n' }) > -1)
                {
                    // Thrown while metadata is being built, before any argument is read.
                    throw new ParamGateException(CultureInfo.CurrentCulture, "Parameter name '{0}' is invalid", this.ParameterName);
                }
            }
        }
    }
}
