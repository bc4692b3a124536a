// Part of the SaasServlet stand-in (stands in for the SaaS servlet "TormetoServlet6").
namespace SaasServlet
{
    /// <summary>An error answered with an HTTP status and an X-TORMETO-ErrorCode header; the message is the body.</summary>
    public sealed class ServletException : Exception
    {
        public ServletException(int status, string errorCode, string message) : base(message)
        {
            Status = status;
            ErrorCode = errorCode;
        }

        public int Status { get; }

        public string ErrorCode { get; }
    }
}
