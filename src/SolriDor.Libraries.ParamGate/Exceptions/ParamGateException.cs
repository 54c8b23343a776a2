/*
 * Exception whose constructors pass a message and inner exception to Exception, or build the
 * message from a composite format string and arguments.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace SolriDor.Libraries.ParamGate.Exceptions {
	[Serializable]
	public sealed class ParamGateException: Exception {
		public ParamGateException() {
		}

		public ParamGateException(string message)
			: base(message) {
		}

		public ParamGateException(string message, Exception exception)
			: base(message, exception) {
		}

		/// <summary>
		/// Formats using the current culture via the provider overload.
		/// </summary>
		public ParamGateException(string format, params object[] arguments)
			: this(CultureInfo.CurrentCulture, format, arguments) {
		}

		public ParamGateException(IFormatProvider formatProvider, string format, params object[] arguments)
			: base(String.Format(formatProvider, format, arguments)) {
		}

		/// <summary>
		/// Used by binary deserialization to restore base state.
		/// </summary>
		private ParamGateException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}
	}
}
