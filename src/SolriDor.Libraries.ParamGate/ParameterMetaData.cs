namespace SolriDor.Libraries.ParamGate
{
    using System.Collections.Generic;
    using Attributes;

    /// <summary>
    /// Represents all of the pertinent meta data associated with a given parameter of a given container class.
    /// </summary>
    internal class ParameterMetaData
    {
        /// <summary>
        /// Created on first access by AssociatedAttributes.
        /// </summary>
        private IList<ParamGateAttributeBase> _attributes;

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        /// <value>The name of the parameter.</value>
        public string ParameterName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter has already been used in processing.
        /// </summary>
        /// <value><c>true</c> if this instance is used; otherwise, <c>false</c>.</value>
        public bool IsUsed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a default parameter.
        /// </summary>
        /// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a required parameter.
        /// </summary>
        /// <value><c>true</c> if this instance is required; otherwise, <c>false</c>.</value>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Gets the associated attributes for this parameter.
        /// </summary>
        /// <value>The associated attributes.</value>
        public IList<ParamGateAttributeBase> AssociatedAttributes
        {
            // Never returns null, so callers can add to it without checking.
            get
            {
                if (this._attributes == null)
                {
                    this._attributes = new List<ParamGateAttributeBase>();
                }

                return this._attributes;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterMetaData"/> class.
        /// </summary>
        public ParameterMetaData()
        {
        }
    }
}
