/*
 * Inlines one parameter value into a caller-supplied query, rewrites the query so SQL Server joins
 * its rows into one comma-separated string, and runs it on the calling session's context
 * connection. The three helpers must run in the order shown, because ModifySQL upper-cases the
 * text that ModifyParameter has already filled in.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Server;

public class UserDefinedFunctions
{
    [Microsoft.SqlServer.Server.SqlFunction(DataAccess = DataAccessKind.Read)]
    public static SqlString udfs_CLR_GetCSV_AdhocSQL(String SQL, Object parameterValue)
    {
        SQL = ModifyParameter(SQL, parameterValue);
        SQL = ModifySQL(SQL);
        return (SqlString)ExecuteSQL(SQL);
    }

    private static String ModifyParameter(String SQL, Object parameterValue)
    {
        if (parameterValue != null && SQL.IndexOf("@") > -1)
        {
            // Remove everything before the "@", then split so we are left with just the name
            int parameterIndex = SQL.IndexOf("@");
            String parameterName = SQL.Replace(SQL.Substring(0, parameterIndex), "");
            // The name ends at the first character that is not @, #, $ or a word character, so
            // "@id AND x" yields "@id".
            String[] parameterSegments = Regex.Split(parameterName, @"[^@#$\w]");
            parameterName = parameterSegments[0];

            // String and SqlString values are quoted with inner single quotes doubled, and every
            // occurrence of the name is replaced.
            if (parameterValue is String || parameterValue.GetType().ToString().ToLower().IndexOf("sqlstring") > -1)
                SQL = SQL.Replace(parameterName, "'" + parameterValue.ToString().Replace("'", "''") + "'");
            else
                SQL = SQL.Replace(parameterName, parameterValue.ToString());
        }

        return SQL;
    }

    private static String ModifySQL(String SQL)
    {
        SQL = SQL.ToUpper();
        // For example, "SELECT NAME FROM T" becomes "SELECT ', ' + NAME FROM T FOR XML PATH(''),
        // TYPE". The lookbehind leaves a SELECT alone when it directly follows an opening
        // parenthesis.
        SQL = Regex.Replace(SQL, @"(?<!\(\s*)SELECT ", "SELECT ', ' + ") + " FOR XML PATH(''), TYPE";
        // STUFF removes the first two characters, which are the leading ", ".
        SQL = "SELECT STUFF((" + SQL + ").value('.', 'NVARCHAR(MAX)'), 1, 2, '')";
        return SQL;
    }

    private static String ExecuteSQL(String SQL)
    {
        String retVal = "";

        using (SqlConnection cn = new SqlConnection("Context Connection = true;"))
        {
            SqlCommand cmd = new SqlCommand(SQL, cn);
            cn.Open();
            Object execResult = cmd.ExecuteScalar();
            // A null result leaves the empty string.
            if (execResult != null)
                retVal = execResult.ToString();
        }
        return retVal;
    }

}
