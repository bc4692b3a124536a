/*
 * An exception type that passes a message, and optionally a wrapped cause, to the base Exception.
 */
using System;

namespace TORMETO.UploadClient
{
    class FolderNodeDictionaryException : Exception
    {
        public FolderNodeDictionaryException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the wrapped exception available as InnerException.
        /// </summary>
        public FolderNodeDictionaryException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
