// Stand-in for java.sql.Types (the JDBC type codes), which no NuGet package serves as a C# enum.
// 006_TORMETOSaasClient2 switches on these codes and casts the servlet's numeric codes to it;
// the SaasServlet stand-in uses the same codes when it describes result columns.
namespace java.sql
{
    /// <summary>
    /// JDBC の型コード (java.sql.Types) です。
    /// </summary>
    public enum Types
    {
        BIT = -7,
        TINYINT = -6,
        SMALLINT = 5,
        INTEGER = 4,
        BIGINT = -5,
        FLOAT = 6,
        REAL = 7,
        DOUBLE = 8,
        NUMERIC = 2,
        DECIMAL = 3,
        CHAR = 1,
        VARCHAR = 12,
        LONGVARCHAR = -1,
        DATE = 91,
        TIME = 92,
        TIMESTAMP = 93,
        BINARY = -2,
        VARBINARY = -3,
        LONGVARBINARY = -4,
        NULL = 0,
        OTHER = 1111,
        BLOB = 2004,
        CLOB = 2005,
        BOOLEAN = 16,
        NCHAR = -15,
        NVARCHAR = -9,
        LONGNVARCHAR = -16,
    }
}
