/*
 * Checks the parsing and mapping rules of the SaaS client with small direct calls: token
 * unescaping, four-item schema lists, conversion by type, rewriting named parameters as ordinals,
 * how often two HTTP handlers resend, and the session timeout lookup. The handler tests wrap a
 * CountingHandler, which builds each response from the 1-based call number. Send drives a handler
 * synchronously through HttpMessageInvoker, with no network involved. The class sits in the same
 * xUnit collection as the servlet fixture, so it does not run in parallel with that collection's
 * other classes.
 */
namespace TORMETO.Tests.SaasClient2
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using java.sql;
    using TORMETO.SaasClient2;
    using Xunit;

    /// <summary>
    /// The rules the jobs rest on: value and schema tokens, type mapping, parameter text, retries, session timeout.
    /// </summary>
    [Collection("SaasServlet")]
    public class Saas2RuleTests
    {
        [Fact]
        public void FieldValue_TrimsUnquotesAndUnescapes_AndOnlyBareQuestionMarkIsNull()
        {
            // Surrounding blanks are trimmed before the null test, and only an unquoted question
            // mark means DB null; quoting the same character keeps it as a literal value.
            Assert.True(new FieldValue(" ? ").IsDbNull);
            var quoted = new FieldValue("\"?\"");
            Assert.False(quoted.IsDbNull);
            Assert.Equal("?", quoted.Value);
            // Inside quotes a doubled quote becomes one quote and a doubled backslash becomes one
            // backslash, so the n after it stays a letter; backslash-r and backslash-t become
            // carriage return and tab.
            Assert.Equal("a\"b\\n\r\t", new FieldValue(" \"a\"\"b\\\\n\\r\\t\" ").Value);
        }

        [Fact]
        public void FieldInfoParse_ReadsFourItemsPerField_AndRejectsOtherShapes()
        {
            // Items are read four at a time, giving the groups (t, id, 4, int4) and (empty, name,
            // 12, text); the padded ' 4 ' is trimmed, and the empty first item is accepted. The
            // codes 4 and 12 match the java.sql.Types values of INTEGER and VARCHAR.
            var fields = FieldInfo.Parse("t,id, 4 ,int4,,name,12,text");
            Assert.Equal(new[] { "id", "name" }, fields.Select(f => f.Name).ToArray());
            Assert.Equal(new[] { Types.INTEGER, Types.VARCHAR }, fields.Select(f => f.Type).ToArray());
            // An item count that is not a multiple of four, or a non-numeric third item, raises
            // FormatException, while an empty string fails as ArgumentNullException.
            Assert.Throws<FormatException>(() => FieldInfo.Parse("t,id,4"));
            Assert.Throws<FormatException>(() => FieldInfo.Parse("t,id,int,x"));
            Assert.Throws<ArgumentNullException>(() => FieldInfo.Parse(""));
        }

        [Fact]
        public void FieldInfoToObject_MapsEachTypeFamily()
        {
            // Builds a one-column FieldInfo for each call; legacy goes straight to ToObject and is
            // set only for the VARBINARY cases below.
            object Convert(Types type, string raw, bool legacy = false) => new FieldInfo("t", "c", type).ToObject(new FieldValue(raw), legacy);
            Assert.Equal(-5L, Convert(Types.BIGINT, "-5"));
            Assert.Equal(2.5f, Convert(Types.FLOAT, "2.5"));
            // BIT turns the text TRUE into a boolean, while BOOLEAN rejects the single letter t.
            Assert.Equal(true, Convert(Types.BIT, "TRUE"));
            Assert.Throws<FormatException>(() => Convert(Types.BOOLEAN, "t"));
            Assert.Equal(new DateTime(2026, 4, 1, 9, 30, 0, 123), Convert(Types.TIMESTAMP, "2026-04-01 09:30:00.123"));
            // BLOB text is Base64, but legacy VARBINARY text is hex with two digits per byte, so
            // the three-digit 0AF throws.
            Assert.Equal(new byte[] { 0x0a, 0xff }, Convert(Types.BLOB, "Cv8="));
            Assert.Equal(new byte[] { 0x0a, 0xff }, Convert(Types.VARBINARY, "0AFF", true));
            Assert.Throws<ArgumentOutOfRangeException>(() => Convert(Types.VARBINARY, "0AF", true));
            // A bare question mark gives DBNull.Value rather than a DateTime, and a DATE written
            // without a time part is rejected.
            Assert.Equal(DBNull.Value, Convert(Types.DATE, "?"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Convert(Types.DATE, "2026-04-01"));
            Assert.Equal(typeof(string), new FieldInfo("t", "c", Types.OTHER).ObjectType);
        }

        [Fact]
        public void CommandText_TurnsNamedParametersIntoOrdinals_OutsideLiteralsAndComments()
        {
            // Only @a and @A stand outside quotes and comments; in a@>b no name follows the @, so
            // it is left as written.
            var text = new CommandText("SELECT '@x', @a, \"@y\" -- @b\n FROM t WHERE a@>b AND c = @A /* @c */");
            Assert.Equal("SELECT '@x', ?, \"@y\" -- @b\n FROM t WHERE a@>b AND c = ? /* @c */", text.Ordinal);
            // Names keep their case and order, so @a and @A count as two parameters, each replaced
            // by its own question mark.
            Assert.Equal(new[] { "a", "A" }, text.ParameterNames);
        }

        [Fact]
        public void RetryHandler_ResendsBadGatewayFiveTimes_ThenRaisesAndLogs()
        {
            // The first two calls answer 502 and the third answers 200, so the handler returns the
            // OK response after three sends.
            var inner = new CountingHandler(n => n <= 2 ? HttpStatusCode.BadGateway : HttpStatusCode.OK);
            Assert.Equal(HttpStatusCode.OK, Send(new HttpRetryHandler(inner)).StatusCode);
            Assert.Equal(3, inner.Count);

            inner = new CountingHandler(n => HttpStatusCode.BadGateway);
            // With 502 on every call the handler sends once plus five retries, six sends in all,
            // then throws; the exception message must already be in the logger's file.
            var ex = Assert.Throws<Saas2Exception>(() => Send(new HttpRetryHandler(inner)));
            Assert.Equal(6, inner.Count);
            Assert.Contains(ex.Message, System.IO.File.ReadAllText(Logger.GetInstance().LogFileName));
        }

        [Fact]
        public void ScaleInRetryHandler_ResendsWhileErrorCodeIs25()
        {
            // Every call answers 503, and the header carries 25 on calls 1 to 3 and 1 from call 4
            // on. Resending therefore stops at the fourth call, and that 503 response is returned
            // instead of thrown.
            var inner = new CountingHandler(n => HttpStatusCode.ServiceUnavailable, n => n <= 3 ? "25" : "1");
            var res = Send(new HttpPrepareScaleInRetryHandler(inner));
            Assert.Equal(4, inner.Count);
            Assert.Equal("1", res.Headers.Get("X-TORMETO-ErrorCode"));
        }

        [Fact]
        public void SessionTimeout_TakesTheMinutesOfThisAppDomainsFolder_CappedAt600()
        {
            var config = Saas2Config.Load();
            // The value is a pipe-separated list of folder and minutes pairs. The first folder
            // does not match, the second is this test's base directory with 900 minutes, and the
            // result is capped at 600.
            config.SessionTimeout = "/no/such/folder|5|" + AppDomain.CurrentDomain.BaseDirectory + "|900";
            Assert.Equal(600, config.SessionTimeoutForCurrentAppDomain);
        }

        private static HttpResponseMessage Send(HttpMessageHandler handler)
        {
            using (var invoker = new HttpMessageInvoker(handler)) {
                return invoker.SendAsync(new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1/"), CancellationToken.None).GetAwaiter().GetResult();
            }
        }

        private sealed class CountingHandler : HttpMessageHandler
        {
            private readonly Func<int, HttpStatusCode> m_Status;
            private readonly Func<int, string> m_ErrorCode;

            public CountingHandler(Func<int, HttpStatusCode> status, Func<int, string> errorCode = null)
            {
                this.m_Status = status;
                this.m_ErrorCode = errorCode;
            }

            public int Count { get; private set; }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Count is raised before either callback runs, so both callbacks receive the
                // 1-based number of the current call.
                var res = new HttpResponseMessage(this.m_Status(++this.Count));
                if (this.m_ErrorCode != null) {
                    res.Headers.Add("X-TORMETO-ErrorCode", this.m_ErrorCode(this.Count));
                }
                return Task.FromResult(res);
            }
        }
    }
}
