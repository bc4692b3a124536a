/*
 * A sealed exception type whose three constructors pass an optional message and inner exception
 * straight to the base Exception.
 */
using System;

namespace TaxCalcTool
{
    public sealed class TaxCalcException : Exception
    {
        public TaxCalcException()
        {
        }

        public TaxCalcException(string message) : base(message)
        {
        }

        public TaxCalcException(string message, Exception exp) : base(message, exp)
        {
        }
    }
}
