namespace SolriDor.Libraries.ParamGate
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Attributes;
    using Exceptions;

    /// <summary>
    /// Contains methods for fetching meta data from a given parameter container instance.
    /// </summary>
    internal static class ParameterContainer
    {
        /// <summary>
        /// Reads all metadata from the parameter container instance.
        /// </summary>
        /// <param name="parameterContainer">The parameter container instance to retrieve meta data from.</param>
        /// <returns>Returns a list of string/ParameterMetaData pairs, containing all pertinent information about the parameters of the given container.</returns>
        public static IDictionary<string, ParameterMetaData> GetParameterMetaDataFromContainer(object parameterContainer)
        {
            // Keys are parameter names compared by ordinal case-sensitive match, so "-Name" and
            // "-name" differ.
            var parameters = new Dictionary<string, ParameterMetaData>();
            // Every public property of the container is included, with or without an attribute, so
            // each one becomes an accepted parameter.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(parameterContainer.GetType());
            var hasDefault = false;

            foreach (PropertyDescriptor property in properties)
            {
                var parameterMetaData = new ParameterMetaData();
                IEnumerable<ParamGateAttributeBase> attributes = property.Attributes.OfType<ParamGateAttributeBase>();

                ParamGateAttributeBase specifiedAttribute = null;

                // Every attribute is validated, including the filesystem one, so a misconfigured
                // container fails before any argument is read.
                foreach (ParamGateAttributeBase attribute in attributes)
                {
                    attribute.ValidateAttribute();

                    var expectedParameterAttribute = attribute as ExpectedParameterAttribute;
                    if (expectedParameterAttribute != null)
                    {
                        // Only one of Expected or Optional may mark a property; the second one
                        // seen throws.
                        if (specifiedAttribute == null)
                        {
                            specifiedAttribute = expectedParameterAttribute;
                            parameterMetaData.ParameterName = GetParameterName(expectedParameterAttribute.ParameterName, property.Name);
                            parameterMetaData.IsDefault = expectedParameterAttribute.IsDefault;
                            // Only Expected sets IsRequired, which VerifyExpectedParametersSet
                            // checks after all arguments are read.
                            parameterMetaData.IsRequired = true;
                        }
                        else
                        {
                            throw new ParamGateException("You may not have both Expected and Optional attributes specified");
                        }
                    }
                    else if (attribute is OptionalParameterAttribute)
                    {
                        var optionalParameterAttribute = attribute as OptionalParameterAttribute;
                        if (specifiedAttribute == null)
                        {
                            specifiedAttribute = optionalParameterAttribute;
                            parameterMetaData.ParameterName = GetParameterName(optionalParameterAttribute.ParameterName, property.Name);
                            parameterMetaData.IsDefault = optionalParameterAttribute.IsDefault;
                        }
                        else
                        {
                            throw new ParamGateException("You may not have both Expected and Optional attributes specified");
                        }
                    }

                    // The Expected or Optional attribute is also kept, so its empty
                    // ValidateParameter runs with the others.
                    parameterMetaData.AssociatedAttributes.Add(attribute);
                }

                // Default parameter names based on optional parameters
                if (specifiedAttribute == null)
                {
                    // A property with no marking attribute behaves as optional and keeps its
                    // property name as the key.
                    parameterMetaData.AssociatedAttributes.Add(new OptionalParameterAttribute());
                    parameterMetaData.ParameterName = property.Name;
                }

                parameterMetaData.PropertyName = property.Name;

                if (parameterMetaData.IsDefault)
                {
                    if (!hasDefault)
                    {
                        hasDefault = true;
                        // The default property is stored twice, under the empty key and under its
                        // own name; both entries share one instance, so IsUsed set through either
                        // blocks the other.
                        parameters.Add(string.Empty, parameterMetaData);
                    }
                    else
                    {
                        // A second default would clash on the empty key.
                        throw new ParamGateException("You may not have more than one default parameter");
                    }
                }

                // Two properties with the same parameter name make Dictionary.Add throw
                // ArgumentException.
                parameters.Add(parameterMetaData.ParameterName, parameterMetaData);
            }


            return parameters;
        }

        /// <summary>
        /// Gets the name of the parameter to use from the associated attribute and property.
        /// </summary>
        /// <param name="specifiedName">Name of the specified parameter or null</param>
        /// <param name="propertyName">Name of the property or general parameter.</param>
        /// <returns>Either specifiedName or propertyName depending on the condition.</returns>
        private static string GetParameterName(string specifiedName, string propertyName)
        {
            if (!string.IsNullOrEmpty(specifiedName))
            {
                return specifiedName;
            }

            return propertyName;
        }
    }
}
