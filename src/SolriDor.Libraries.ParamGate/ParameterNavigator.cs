namespace SolriDor.Libraries.ParamGate
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides basic methodology for navigating a collection of unadorned command line parameters.
    /// </summary>
    public sealed class ParameterNavigator
    {
        /// <summary>
        /// Prefix for specifying parameters.
        /// </summary>
        private const string PARAM_PREFIX_CHAR = "-";
        private readonly string[] _parameters;
        /// <summary>
        /// Starts before the first element so the first MoveNext reads index 0.
        /// </summary>
        private int _curPos = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterNavigator"/> class.
        /// </summary>
        /// <param name="parameters">The incoming raw parameters.</param>
        public ParameterNavigator(string[] parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            this._parameters = parameters;
        }

        /// <summary>
        /// Incements the position into the parameters. 
        /// The key value pair will be available for retreival after this method is called.
        /// </summary>
        /// <returns>Returns <code>true</code> if there are more parameters.</returns>
        public bool MoveNext()
        {
            // Cleared first so that after the last pair both are null.
            this.Key = null;
            this.Values = null;

            if ((this._curPos + 1) < this._parameters.Length)
            {
                this._curPos++;

                int next = this._curPos + 1;
                var values = new List<string>();

                string keyValue = this._parameters[this._curPos];

                // Only the first character is checked, so "--x" gives the key "-x" and a lone "-"
                // gives the empty key, which maps to the default parameter.
                if (keyValue != null && keyValue.StartsWith(PARAM_PREFIX_CHAR))
                {
                    this.Key = keyValue.Remove(0, 1);
                }
                else
                {
                    // A leading non-key entry becomes a value with a null Key, meaning the default
                    // parameter.
                    values.Add(keyValue);
                }

                // Every following entry up to the next prefixed one, nulls included, is gathered
                // as a value. Example: ["-a","1","2","-b"] gives key "a" with ["1","2"], then key
                // "b" with no values.
                while (next < this._parameters.Length && (this._parameters[next] == null || !this._parameters[next].StartsWith(PARAM_PREFIX_CHAR)))
                {
                    this._curPos = next;
                    next = this._curPos + 1;

                    string value = this._parameters[this._curPos];
                    values.Add(value);
                }

                // Never null after a true return; an empty list means a key with no values.
                this.Values = values;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the key field of the key/values pair.
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Gets the values of the key/values pair.
        /// </summary>
        public IList<string> Values { get; private set; }
    }
}
