/*
 * Builds the standard .NET argument, operation and key exceptions used in accounting code. Each
 * message is formed by joining the given name or value with a fixed Japanese phrase. The methods
 * only create the exceptions; callers must throw them.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>会計の処理で投げる例外を作ります。</summary>
    public static class AccExceptionFactory
    {
        #region メソッド

        /// <summary>引数が正しくない例外を作ります。</summary>
        public static ArgumentException CreateArgumentException(string paramName)
        {
            // For example, passing "kmkId" gives the message "kmkId が正しくありません。" with ParamName
            // "kmkId". ArgumentException takes the message first and the parameter name second.
            return new ArgumentException(paramName + " が正しくありません。", paramName);
        }

        /// <summary>引数が null の例外を作ります。</summary>
        public static ArgumentNullException CreateArgumentNullException(string paramName)
        {
            // ArgumentNullException takes its arguments in the opposite order from
            // ArgumentException: the parameter name first, then the message.
            return new ArgumentNullException(paramName, paramName + " が null です。");
        }

        /// <summary>引数が範囲外の例外を作ります。</summary>
        public static ArgumentOutOfRangeException CreateArgumentOutOfRangeException(string paramName)
        {
            // ArgumentOutOfRangeException also takes the name first. This overload records no
            // actual value.
            return new ArgumentOutOfRangeException(paramName, paramName + " が範囲外です。");
        }

        /// <summary>列挙値が想定外の例外を作ります。</summary>
        public static InvalidOperationException CreateInvalidEnumException(string value)
        {
            // The value is appended as text after the colon. A null value appends nothing, because
            // string concatenation treats null as empty.
            return new InvalidOperationException("想定外の列挙値です: " + value);
        }

        /// <summary>現在の状態では実行できない例外を作ります。</summary>
        public static InvalidOperationException CreateInvalidOperationException(string target)
        {
            // Unlike the other methods, this one builds no message itself. It delegates to the
            // framework's ExceptionFactory, so the wording comes from there.
            return ExceptionFactory.CreateInvalidOperationException(target);
        }

        /// <summary>キーが見つからない例外を作ります。</summary>
        public static KeyNotFoundException CreateKeyNotFoundException(string key)
        {
            // The key is put at the front of the message. KeyNotFoundException has no separate key
            // property to hold it.
            return new KeyNotFoundException(key + " が見つかりません。");
        }

        #endregion
    }
}
