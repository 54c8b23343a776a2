namespace SolriDor.Libraries.ParamGate.Attributes
{
    using System;
    using System.IO;
    using Exceptions;

    /// <summary>
    /// Specifies that a parameter is expects a value with a valid file or directory path type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class FilesystemParameterAttribute : ParamGateAttributeBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether the file or directory referred to by this parameter must exist.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the path must exist; otherwise, <c>false</c>.
        /// </value>
        public bool VerifyExists { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the path defined in this parameter should refer to a directory rather than a file.
        /// </summary>
        /// <value><code>true</code> if this instance is directory; otherwise, <code>false</code>.</value>
        public bool IsDirectory { get; set; }

        /// <summary>
        /// Verifies that a given parameter meets the validation rules.
        /// </summary>
        /// <param name="parameterName">Name of the parameter to evaluate.</param>
        /// <param name="parameterValue">The value of the parameter to evaluate. Will be <code>null</code> if this parameter had no associated values.</param>
        public override void ValidateParameter(string parameterName, object parameterValue)
        {
            // A null value means the key came with no values (a switch), so there is no path to
            // check.
            if (parameterValue == null)
            {
                return;
            }

            // Values from the command line are always strings; a non-string can only come from
            // another caller.
            string filePath = parameterValue as string;

            if (filePath == null)
            {
                if (this.IsDirectory)
                {
                    throw new ParameterValidationException(parameterName, "Directory path parameter must be of type string");
                }
                
                throw new ParameterValidationException(parameterName, "File path parameter must be of type string");
            }

            // The result is discarded; the call is kept so that malformed paths throw here, before
            // any existence check.
            Path.GetFullPath(filePath);

            // Existence is checked only on request, so a path to a file still to be created can
            // pass.
            if (this.VerifyExists)
            {
                if (this.IsDirectory)
                {
                    if (!Directory.Exists(filePath))
                    {
                        // These are standard IO exceptions, not ParameterValidationException, so
                        // callers catching only the library's exceptions will not see them.
                        throw new DirectoryNotFoundException("Directory not found: " + filePath);
                    }
                }
                else
                {
                    if (!File.Exists(filePath))
                    {
                        throw new FileNotFoundException("File not found", filePath);
                    }
                }
            }
        }

        /// <summary>
        /// Validates the given attribute.
        /// </summary>
        /// <exception cref="SolriDor.Libraries.ParamGate.Exceptions.ParamGateException">If the attribute itself is misconfigured.</exception>
        public override void ValidateAttribute()
        {
        }
    }
}
