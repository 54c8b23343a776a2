using System;
using System.Text;

namespace SolriDor.Libraries.SharedCode
{
    public static class ExceptionUtilities
    {
		/// <summary>
		/// Wrapper around the overload which will format this exception with no indentation. Does not format inner exceptions
		/// </summary>
		/// <param name="exception">Exception to be formatted</param>
		/// <returns>Formatted exception string</returns>
		/// <see cref="FormatException"/>
		public static string FormatException(Exception exception)
        {
            return FormatException(exception, 0);
        }
        /// <summary>
        /// Formats the exception as a string with the specified indent level. Does not format inner exceptions
        /// </summary>
        /// <param name="exception">The exception you wish to get the details of</param>
        /// <param name="indentLevel">The level of indent (blank is how much you want to indent the primary exception)</param>
        public static string FormatException(Exception exception, int indentLevel)
        {
			//Throw argument error if the user specifies a negative indentation. Makes no sense
			if (indentLevel < 0)
            {
                throw new ArgumentOutOfRangeException("indentLevel", "Cannot be less than zero");
            }
            //Build the indent string
            string indentString = "";
            // indentLevel 0 leaves the indent string empty, so the exception is written flush
            // left.
            for (int i = 0; i < indentLevel; i++)
            {
                indentString += "\t";
            }

            StringBuilder builder = new StringBuilder(64);
            builder.Append(indentString);
            // The message and the full type name go on one bracketed line at the given indent,
            // e.g. indentLevel 2 gives two tabs before the bracket.
            builder.AppendLine("[\"" + exception.Message + "\" - " + exception.GetType().FullName + "]");
			//Null check here, because you're not guaranteed a stack trace
            if (exception.StackTrace != null) 
			{ 
			    // Each three-space frame prefix of the stack trace is pushed right by the indent,
			    // so the frames line up under the header.
			    builder.AppendLine(exception.StackTrace.Replace(@"   ", indentString + @"   ")); 
			}
            return builder.ToString();
        }
		/// <summary>
		/// Wrapper around the format exception with depth which will provide no indentation in the display of the inner exceptions of this exception
		/// </summary>
		/// <param name="exception">The exception you wish to format</param>
		/// <returns>A string containing the formatted exception</returns>
		/// <see cref="FormatExceptionDepth(Exception, int, bool)"/>
		public static string FormatExceptionDepth(Exception exception)
		{
			return FormatExceptionDepth(exception, 0, true);
		}
		/// <summary>
		/// Will go through an exception and all its inner exceptions and format them in a nice view to be displayed for end users
		/// </summary>
		/// <param name="exception">The exception you wish to format</param>
		/// <param name="startIndentLevel">The level of indentation where this primary exception will start at, all inner exceptions will be further indented from this</param>
		/// <param name="indentLowerExceptions">true: if you want all the inner exceptions indented, false: if you want where the deepest exception is just left at the indentation level</param>
		/// <see cref="FormatException"/>
		public static string FormatExceptionDepth(Exception exception, int startIndentLevel, bool indentLowerExceptions)
		{
            //Throw argument error if the user specifies a negative indentation. Makes no sense
            if (startIndentLevel < 0)
            {
                throw new ArgumentOutOfRangeException("startIndentLevel", "Cannot be less than zero");
            }
            StringBuilder builder = new StringBuilder(128); //Just starting at 128 cause it seems likely that exceptions will be a bit of text

			//This is the indent level for the exception being formatted, will only be incremented if inner exceptions exist
			int currentIndentLevel = -1;

			//Run this for every exception, ready to exit of current exception is null
			//This will run the first time through, because we pass in the primary exception for current exception
			for (Exception currentException = exception; currentException != null; currentException = currentException.InnerException)
			{
				// Starts at -1 so the outer exception gets offset 0 and each inner exception is
				// one tab deeper, e.g. start 1 gives 1, 2, 3 tabs.
				currentIndentLevel++;

                if (indentLowerExceptions)
                {
                    builder.Append(FormatException(currentException, currentIndentLevel + startIndentLevel));
                }
                else
                {
                    // With indenting off every exception in the chain uses the same start indent.
                    builder.Append(FormatException(currentException, startIndentLevel));
                }
            }
            return builder.ToString();
        }
    }
}
