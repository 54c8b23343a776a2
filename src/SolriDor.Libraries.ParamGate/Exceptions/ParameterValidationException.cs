/*
 * Exception for invalid arguments; one constructor prefixes the message with the parameter name,
 * while the others pass their values to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace SolriDor.Libraries.ParamGate.Exceptions {
	[Serializable]
	public sealed class ParameterValidationException: Exception {
		public ParameterValidationException() {
		}

		public ParameterValidationException(string message)
			: base(message) {
		}

		public ParameterValidationException(string message, Exception exception)
			: base(message, exception) {
		}

		/// <summary>
		/// For example, ("count", "must be positive") yields "Parameter 'count': must be positive".
		/// </summary>
		public ParameterValidationException(string parameterName, string message)
			: base(String.Format("Parameter '{0}': {1}", parameterName, message)) {
		}

		private ParameterValidationException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}
	}
}
