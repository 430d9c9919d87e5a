/*
 * Captures the console, where the command prints its text when run, to check the SQL built for
 * each value.
 */
using System;
using System.Data.SqlTypes;
using System.IO;
using Xunit;

public class UserDefinedFunctionsTests
{
    /// <summary>
    /// Strings are upper-cased and quoted with apostrophes doubled, integers go in bare, and null
    /// leaves the parameter name, upper-cased like the whole query.
    /// </summary>
    public static TheoryData<Object, String> Values = new TheoryData<Object, String>
    {
        { new SqlString("O'Neil"), "'O''NEIL'" },
        { "O'Neil", "'O''NEIL'" },
        { new SqlInt32(42), "42" },
        { null, "@R" }
    };

    [Theory]
    [MemberData(nameof(Values))]
    public void PutsValueInQueryAndRunsItAsCsv(Object value, String expected)
    {
        StringWriter console = new StringWriter();
        Console.SetOut(console);
        SqlString result = UserDefinedFunctions.udfs_CLR_GetCSV_AdhocSQL("select Name from Customers where Id in (select Id from Orders where Region = @r)", value);
        Assert.Equal("SELECT STUFF((SELECT ', ' + NAME FROM CUSTOMERS WHERE ID IN (SELECT ID FROM ORDERS WHERE REGION = " + expected + ") FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 1, 2, '')" + Environment.NewLine, console.ToString());
        // The command answers DBNull, so an empty string comes back.
        Assert.Equal("", result.Value);
    }
}
