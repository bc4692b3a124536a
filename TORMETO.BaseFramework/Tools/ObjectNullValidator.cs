/*
 * Throws when any argument is null, choosing the exception type from NullExceptionType. The
 * message names the 1-based position of the first null, so the caller can tell which argument was
 * missing.
 */
using System;
using System.Diagnostics;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 前提となるオブジェクトが null でないことを確かめます。
    /// </summary>
    public static class ObjectNullValidator
    {
        /// <summary>
        /// 値のどれかが null なら、指定した種類の例外を投げます。
        /// </summary>
        /// <param name="type">例外の種類</param>
        /// <param name="values">確かめる値</param>
        public static void ExecuteThrowException(NullExceptionType type, params object[] values)
        {
            // A null array is treated as holding one null, so it is reported as position 1.
            int index = Array.IndexOf(values ?? new object[] { null }, null);
            if (index < 0)
            {
                return;
            }
            // Array index 1 becomes position 2, so for (a, null, c) the message names the second
            // value.
            string message = (index + 1) + " 番目の値が設定されていません。";
            switch (type)
            {
                case NullExceptionType.BCValidation:
                    throw new TormetoBCException(message, EventLogEntryType.Error);
                case NullExceptionType.TormetoArgument:
                    throw new TormetoArgumentException(message);
                case NullExceptionType.ArgumentNull:
                    throw new ArgumentNullException("values", message);
                case NullExceptionType.NullReference:
                    throw new NullReferenceException(message);
                default:
                    throw new TormetoException(message);
            }
        }
    }
}
