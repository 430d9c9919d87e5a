/*
 * Runs the query in the first argument through the CSV function and prints the result; an optional
 * second argument is passed as SqlInt32 when numeric, else as SqlString.
 */
#:project ../src/SqlCLRFunction/SqlCLRFunction.csproj
using System.Data.SqlTypes;

Object? value = null;
if (args.Length > 1)
{
    if (Int32.TryParse(args[1], out int number))
        value = new SqlInt32(number);
    else
        value = new SqlString(args[1]);
}
Console.WriteLine(UserDefinedFunctions.udfs_CLR_GetCSV_AdhocSQL(args[0], value));
