/*
 * Builds the printer exception tree, with PrinterException as the root. FileManagementException
 * groups the file-side failures: invalid file or directory name, file lock, full disk, missing
 * file or directory and file count limit. Communication, not-found and error-code exceptions
 * derive straight from the root. A caller can catch FileManagementException for every file failure
 * at once, or PrinterException for all of them. Each class except the error-code one has the three
 * usual constructors: empty, message, and message with inner exception.
 */
using System;


namespace DYMO.Printer.Communication.Base.Exceptions
{
     public class PrinterException : Exception
     {
        public PrinterException() 
		{
		}
		public PrinterException(string message): base(message) 
		{
		}
		public PrinterException(string message, Exception inner):base(message, inner)
		{
		}
	}

    public class FileManagementException : PrinterException
    {
        public FileManagementException()     {     }
        public FileManagementException(string message) : base(message)     {  }
        public FileManagementException(string message, Exception inner): base(message, inner)     {      }
	}


public class InvalidFileNameException : FileManagementException
{
    public InvalidFileNameException(){		}

    public InvalidFileNameException(string message): base(message){      }

    public InvalidFileNameException(string message, Exception inner):base(message, inner) {   }
}

public class InvalidDirectoryNameException : FileManagementException
{
    public InvalidDirectoryNameException()  {}

    public InvalidDirectoryNameException(string message): base(message) {   }

    public InvalidDirectoryNameException(string message, Exception inner):base(message, inner){}
}

/// <summary>
/// This derives from PrinterException and not FileManagementException, so a file operation whose
/// printer stops responding escapes a catch of FileManagementException alone.
/// </summary>
public class PrinterCommunicationException : PrinterException
{
    public PrinterCommunicationException()   {  }

    public PrinterCommunicationException(string message) : base(message) {     }

    public PrinterCommunicationException(string message, Exception inner): base(message, inner)  {   }
}

public class OutOfDiskspaceException : FileManagementException
{
    public OutOfDiskspaceException()    {    }

    public OutOfDiskspaceException(string message)   : base(message)      {     }

    public OutOfDiskspaceException(string message, Exception inner) : base(message, inner) {    }
}

public class PrinterNotFoundException : PrinterException
{
    public PrinterNotFoundException() {   }


    public PrinterNotFoundException(string message) : base(message)
    {
    }

    public PrinterNotFoundException(string message, Exception inner) : base(message, inner)
    {
    }
}

public class PrinterAccessViolationException : FileManagementException
{
    public PrinterAccessViolationException()    {   }

    public PrinterAccessViolationException(string message) : base(message)  {    }

    public PrinterAccessViolationException(string message, Exception inner) : base(message, inner) {   }
}
    /// <summary>
    /// The name matches System.IO.FileNotFoundException, but this type does not derive from it. A
    /// catch of the System.IO type will not catch it, and code that imports both namespaces must
    /// qualify the name.
    /// </summary>
    public class FileNotFoundException:FileManagementException
    {
        public FileNotFoundException()
        {
        }
        public FileNotFoundException(string message)
            : base(message)
        {
        }
        public FileNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

      /// <summary>
      /// As with FileNotFoundException, this shares its name with the System.IO type but is
      /// unrelated to it.
      /// </summary>
      public class DirectoryNotFoundException : FileManagementException
      {
          public DirectoryNotFoundException()
          {
          }

          public DirectoryNotFoundException(string message)
              : base(message)
          {
          }

          public DirectoryNotFoundException(string message, Exception inner)
              : base(message, inner)
          {
          }
      }

    public class FileCountLimitReachedException : FileManagementException
    {
        public FileCountLimitReachedException() { }

        public FileCountLimitReachedException(string message) : base(message) { }

        public FileCountLimitReachedException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// A printer error that carries the system error code the printer reported
    /// </summary>
    public class PrinterExceptionWithErrorCode : PrinterException
    {
        /// <summary>
        /// No constructor is without a code, so every instance carries one, and the private setter
        /// keeps code outside the class from changing it.
        /// </summary>
        public PrinterExceptionWithErrorCode(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public PrinterExceptionWithErrorCode(string message, int errorCode, Exception inner) : base(message, inner)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }

}
