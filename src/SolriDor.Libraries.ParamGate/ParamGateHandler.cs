namespace SolriDor.Libraries.ParamGate
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using Attributes;
    using Exceptions;

    /// <summary>
    /// Provides methods and extensions for processing command line parameters.
    /// </summary>
    public static class ParamGateHandler
    {
        /// <summary>
        /// Processes the incoming command line parameters to the given parameter container class.
        /// </summary>
        /// <param name="incomingArguments">The incoming arguments.</param>
        /// <param name="parameterContainer">The parameter container instance.</param>
        /// <exception cref="System.ArgumentNullException">If either provided parameter is null.</exception>
        /// <exception cref="SolriDor.Libraries.ParamGate.Exceptions.ParameterValidationException">If a validation rule for a parameter has been failed.</exception>
        public static void ProcessArguments(string[] incomingArguments, object parameterContainer)
        {
            if (incomingArguments == null)
            {
                throw new ArgumentNullException("incomingArguments");
            }

            if (parameterContainer == null)
            {
                throw new ArgumentNullException("parameterContainer");
            }

            // Attribute misconfiguration throws here, before anything on the container is set.
            IDictionary<string, ParameterMetaData> metaDataCollection = ParameterContainer.GetParameterMetaDataFromContainer(parameterContainer);

            var parameterNavigator = new ParameterNavigator(incomingArguments);

            while (parameterNavigator.MoveNext())
            {
                ParameterMetaData metaData;

                if (parameterNavigator.Key == null)
                {
                    // Default (keyless) parameter specified
                    metaData = metaDataCollection.LookupMetaData(string.Empty);

                    if (metaData == null)
                    {
                        throw new ParamGateException("Values without a key has been specified without a defined default parameter");
                    }
                }
                else
                {
                    // Named parameter specified
                    metaData = metaDataCollection.LookupMetaData(parameterNavigator.Key);

                    // No parameter associated with this name
                    if (metaData == null)
                    {
                        throw new ParamGateException(
                            CultureInfo.CurrentCulture, 
                            "Parameter '{0}' has been specified but is not recognised", 
                            parameterNavigator.Key);
                    }
                }

                // Keyless values after a named default, or the reverse, count as repeats too,
                // since both routes reach the same metadata.
                if (metaData.IsUsed)
                {
                    // For the default parameter Key is null here, so the message shows an empty
                    // name.
                    throw new ParamGateException(CultureInfo.CurrentCulture, "Parameter '{0}' has been specified already", parameterNavigator.Key);
                }

                if (parameterNavigator.Values != null)
                {
                    if (parameterNavigator.Values.Count == 0)
                    {
                        // Null is passed so attributes see a bare switch rather than an empty
                        // list.
                        ValidateAttributesForProperty(metaData.AssociatedAttributes, metaData.ParameterName, null);

                        // No values specified, set to value of non specification - in this case its interpreted as true
                        parameterContainer.SetParameterValue<bool>(metaData.PropertyName, true);
                    }
                    else if (parameterNavigator.Values.Count == 1)
                    {
                        ValidateAttributesForProperty(metaData.AssociatedAttributes, metaData.ParameterName, parameterNavigator.Values);

                        // The single string is converted to the property type with the current
                        // culture, so "1,5" parses as a decimal only where comma is the separator.
                        parameterContainer.SetParameterValue(metaData.PropertyName, parameterNavigator.Values[0], true);
                    }
                    else
                    {
                        ValidateAttributesForProperty(metaData.AssociatedAttributes, metaData.ParameterName, parameterNavigator.Values);

                        // Multiple values go only to collection-typed properties; scalar types
                        // throw.
                        parameterContainer.SetPropertyCollectionValue(metaData.PropertyName, parameterNavigator.Values);
                    }
                }

                metaData.IsUsed = true;
            }

            // Runs only once every argument is consumed, so the first unrecognised or repeated key
            // is reported before a missing required one.
            VerifyExpectedParametersSet(metaDataCollection.Values);
        }

        /// <summary>
        /// Verifies that expected parameters have been set.
        /// </summary>
        /// <param name="metaDataCollection">The instance metadata collection.</param>
        /// <exception cref="ParamGateException">If an expected parameter has not been specified.</exception>
        private static void VerifyExpectedParametersSet(IEnumerable<ParameterMetaData> metaDataCollection)
        {
            // The default parameter appears twice in the values; either entry reports the same
            // missing name.
            foreach (ParameterMetaData parameter in metaDataCollection)
            {
                if (parameter.IsRequired && !parameter.IsUsed)
                {
                    throw new ParamGateException(CultureInfo.CurrentCulture, "Parameter '{0}' was expected but wasn't specified", parameter.ParameterName);
                }
            }
        }

        /// <summary>
        /// Iterates through all associated attributes for a given parameter and property, invoking the validation methods.
        /// </summary>
        /// <param name="associatedAttributes">The associated attributes.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="values">The values.</param>
        private static void ValidateAttributesForProperty(IList<ParamGateAttributeBase> associatedAttributes, string parameterName, IList<string> values)
        {
            foreach (var attribute in associatedAttributes)
            {
                // The null case calls each attribute exactly once; otherwise each value is
                // validated on its own, so every path in a list is checked.
                if (values == null)
                {
                    // Provide a single indicator of a null value - no params associated with the param name
                    attribute.ValidateParameter(parameterName, null);
                }
                else
                {
                    foreach (string value in values)
                    {
                        attribute.ValidateParameter(parameterName, value);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the value of a property containing a collection.
        /// </summary>
        /// <param name="target">The target parameter container.</param>
        /// <param name="property">The name of the property.</param>
        /// <param name="values">The collection of values.</param>
        /// <exception cref="NotSupportedException">If the property is not a supported collection type.</exception>
        private static void SetPropertyCollectionValue(this object target, string property, IList<string> values)
        {
            Type sourceType = target.GetType();
            PropertyInfo prop = sourceType.GetProperty(property, BindingFlags.Public | BindingFlags.Instance);

            // Only these exact interface types take the list itself; a concrete type such as
            // List<string> is not matched.
            if (typeof(IList<string>) == prop.PropertyType
              || typeof(IList) == prop.PropertyType
              || typeof(IEnumerable<string>) == prop.PropertyType
              || typeof(IEnumerable) == prop.PropertyType
              || typeof(ICollection<string>) == prop.PropertyType
              || typeof(ICollection) == prop.PropertyType)
            {
                // IList<string>, IList, IEnumerable<string>, IEnumerable, ICollection<string>, ICollection are eligible for direct assignment.
                target.SetParameterValue(property, values, false);
            }
            else if (typeof(string[]) == prop.PropertyType)
            {
                // .NET ParameterContainers would typically only have a property of string[]
                var array = new string[values.Count];

                // Copied by index into a new array, as a string list cannot be assigned to
                // string[].
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = values[i];
                }

                target.SetParameterValue(property, array, false);
            }
            else if ((prop.PropertyType.IsPrimitive || prop.PropertyType.IsValueType) && !prop.PropertyType.IsArray
                    || typeof(string) == prop.PropertyType
                    || typeof(int) == prop.PropertyType
                    || typeof(short) == prop.PropertyType
                    || typeof(long) == prop.PropertyType
                    || typeof(bool) == prop.PropertyType
                    || typeof(ushort) == prop.PropertyType
                    || typeof(uint) == prop.PropertyType
                    || typeof(ulong) == prop.PropertyType
                    || typeof(sbyte) == prop.PropertyType
                    || typeof(byte) == prop.PropertyType
                    || typeof(double) == prop.PropertyType
                    || typeof(float) == prop.PropertyType
                    || typeof(decimal) == prop.PropertyType)
            {
                // Do not allow specification of more than one item to targets that are primitive or value types - unless its an array.
                // String is specified here explicitly, but for consistencies sake, we should include value/primitive/decimal ones too.
                throw new ParamGateException("Cannot supply multiple values for parameter that expects only one");
            }
            else
            {
                throw new NotSupportedException("Given collection type for property is not supported");
            }
        }

        /// <summary>
        /// Looks up metadata for a given parameter name.
        /// </summary>
        /// <param name="dic">The dictionary containing the associations.</param>
        /// <param name="paramName">Name of the parameter.</param>
        private static ParameterMetaData LookupMetaData(this IDictionary<string, ParameterMetaData> dic, string paramName)
        {
            ParameterMetaData metaData;
            // A missing key leaves metaData null, which callers treat as unrecognised.
            dic.TryGetValue(paramName, out metaData);
            return metaData;
        }

        /// <summary>
        /// Sets the specified parameter value, and converts it to the type expected by the property.
        /// </summary>
        /// <param name="target">The target parameter container.</param>
        /// <param name="property">The name of the property.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="convertValues">if set to <c>true</c> the value be convereted to the type of the receiving property.</param>
        private static void SetParameterValue(this object target, string property, object value, bool convertValues)
        {
            Type sourceType = target.GetType();
            // Value must not be null; every caller passes a string, a list or an array.
            Type valueType = value.GetType();
            PropertyInfo prop = sourceType.GetProperty(property, BindingFlags.Public | BindingFlags.Instance);

            // No conversion for collections: the list or array is assigned as it is.
            if (convertValues && !prop.PropertyType.Equals(valueType))
            {
                // Convert.ChangeType throws FormatException or InvalidCastException on bad input;
                // these are not wrapped.
                value = Convert.ChangeType(value, prop.PropertyType, CultureInfo.CurrentCulture);
            }

            prop.SetValue(target, value, null);
        }

        /// <summary>
        /// Sets the specified parameter value, and converts it to the type expected by the property.
        /// </summary>
        /// <typeparam name="T">The expected type of the property.</typeparam>
        /// <param name="target">The target parameter container.</param>
        /// <param name="property">The name of the property.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ParamGateException">If the type of the receiving property is not of type T.</exception>
        private static void SetParameterValue<T>(this object target, string property, object value)
        {
            Type sourceType = target.GetType();
            Type valueType = value.GetType();
            Type genericType = typeof(T);
            PropertyInfo prop = sourceType.GetProperty(property, BindingFlags.Public | BindingFlags.Instance);

            // Makes a bare switch fail on non-bool properties instead of converting true into
            // another type.
            if (!prop.PropertyType.Equals(genericType))
            {
                throw new ParamGateException("Invalid type used for this property");
            }

            if (!prop.PropertyType.Equals(valueType))
            {
                value = Convert.ChangeType(value, prop.PropertyType, CultureInfo.CurrentCulture);
            }

            prop.SetValue(target, value, null);
        }
    }
}
