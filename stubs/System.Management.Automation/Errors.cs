// Stand-in for the error types of Windows PowerShell 5 (System.Management.Automation.dll):
// ErrorRecord, its category, and the exceptions a runspace throws or writes to the error stream.
using System;

namespace System.Management.Automation
{
    public enum ErrorCategory
    {
        NotSpecified = 0,
        InvalidArgument = 5,
        InvalidOperation = 8,
        ObjectNotFound = 13,
        ParserError = 17,
        PermissionDenied = 18,
        ResourceExists = 20,
        ResourceUnavailable = 21,
        OpenError = 22,
        ReadError = 25,
        InvalidData = 27
    }

    public interface IContainsErrorRecord
    {
        ErrorRecord ErrorRecord { get; }
    }

    public class ErrorCategoryInfo
    {
        internal ErrorCategoryInfo(ErrorCategory category, object target)
        {
            Category = category;
            TargetName = target == null ? string.Empty : target.ToString();
        }

        public ErrorCategory Category { get; private set; }

        public string TargetName { get; private set; }

        public override string ToString()
        {
            return Category + ": (" + TargetName + ")";
        }
    }

    public class ErrorRecord
    {
        public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
        {
            if (exception == null) throw new ArgumentNullException("exception");
            Exception = exception;
            FullyQualifiedErrorId = errorId ?? string.Empty;
            CategoryInfo = new ErrorCategoryInfo(errorCategory, targetObject);
            TargetObject = targetObject;
        }

        public Exception Exception { get; private set; }

        public string FullyQualifiedErrorId { get; private set; }

        public ErrorCategoryInfo CategoryInfo { get; private set; }

        public object TargetObject { get; private set; }

        /// <summary>As in PowerShell, the text of an error record is its exception's message.</summary>
        public override string ToString()
        {
            return Exception.Message;
        }
    }

    public class RuntimeException : SystemException, IContainsErrorRecord
    {
        private ErrorRecord _errorRecord;

        public RuntimeException() : this("An error occurred.")
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }

        public RuntimeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        internal RuntimeException(string message, string errorId, ErrorCategory category, object target) : base(message)
        {
            _errorRecord = new ErrorRecord(this, errorId, category, target);
        }

        public virtual ErrorRecord ErrorRecord
        {
            get { return _errorRecord ?? (_errorRecord = new ErrorRecord(this, GetType().Name, ErrorCategory.NotSpecified, null)); }
        }
    }

    public class CommandNotFoundException : RuntimeException
    {
        public CommandNotFoundException() : base("The command was not found.")
        {
        }

        public CommandNotFoundException(string message) : base(message)
        {
        }

        internal CommandNotFoundException(string commandName, bool _) : base(string.Format(
            "The term '{0}' is not recognized as the name of a cmdlet, function, script file, or operable program. " +
            "Check the spelling of the name, or if a path was included, verify that the path is correct and try again.",
            commandName), "CommandNotFoundException", ErrorCategory.ObjectNotFound, commandName)
        {
            CommandName = commandName;
        }

        public string CommandName { get; set; }
    }

    public class ParameterBindingException : RuntimeException
    {
        public ParameterBindingException() : base("A parameter could not be bound.")
        {
        }

        public ParameterBindingException(string message) : base(message, "ParameterBindingException", ErrorCategory.InvalidArgument, null)
        {
        }
    }

    public class MethodException : RuntimeException
    {
        public MethodException(string message) : base(message)
        {
        }

        public MethodException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class MethodInvocationException : MethodException
    {
        public MethodInvocationException(string message) : base(message)
        {
        }

        public MethodInvocationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class ParseException : RuntimeException
    {
        public ParseException(string message) : base(message, "ParseException", ErrorCategory.ParserError, null)
        {
        }
    }

    public class ExtendedTypeSystemException : RuntimeException
    {
        public ExtendedTypeSystemException(string message) : base(message)
        {
        }
    }

    public class PSSnapInException : RuntimeException
    {
        public PSSnapInException(string message) : base(message)
        {
        }
    }

    public class PSArgumentException : ArgumentException
    {
        public PSArgumentException(string message) : base(message)
        {
        }
    }

    public class PSArgumentNullException : ArgumentNullException
    {
        public PSArgumentNullException(string paramName) : base(paramName)
        {
        }
    }

    public class PSInvalidOperationException : InvalidOperationException
    {
        public PSInvalidOperationException(string message) : base(message)
        {
        }
    }
}
