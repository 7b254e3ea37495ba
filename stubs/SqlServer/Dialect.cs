// SQL Server stand-in: turns the few T-SQL forms that the library itself writes into PostgreSQL.
// Everything else is passed on as written.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class Dialect
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private const string ThenBit = @"\s*select\s+cast\s*\(\s*1\s+as\s+bit\s*\)\s+else\s+select\s+cast\s*\(\s*0\s+as\s+bit\s*\)\s*;?\s*$";
        private static readonly Regex IfParenthesisedExists = new Regex(@"^\s*if\s*\(\s*exists\s*\((.*)\)\s*\)" + ThenBit, Options);
        private static readonly Regex IfExists = new Regex(@"^\s*if\s+exists\s*\((.*)\)" + ThenBit, Options);
        private static readonly Regex DeleteWithoutFrom = new Regex(@"\bdelete\s+(?!from\b)", RegexOptions.IgnoreCase);

        public static string Translate(string sql)
        {
            string result = QuoteBracketedNames(sql);
            Match match = IfParenthesisedExists.Match(result);
            if (!match.Success)
            {
                match = IfExists.Match(result);
            }
            if (match.Success)
            {
                // SQL Server would run this IF and return a bit, but here the whole batch becomes
                // one select exists(...) that returns PostgreSQL's boolean.
                return "select exists(" + match.Groups[1].Value + ")";
            }
            // SQL Server accepts delete without from, but PostgreSQL does not, so from is
            // inserted.
            return DeleteWithoutFrom.Replace(result, "delete from ");
        }

        /// <summary>[name] becomes "name" outside string literals.</summary>
        public static string QuoteBracketedNames(string sql)
        {
            StringBuilder result = new StringBuilder(sql.Length);
            bool inLiteral = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    inLiteral = !inLiteral;
                }
                if (inLiteral || c != '[')
                {
                    result.Append(c);
                    continue;
                }
                result.Append('"');
                for (i++; i < sql.Length; i++)
                {
                    if (sql[i] == ']' && i + 1 < sql.Length && sql[i + 1] == ']')
                    {
                        result.Append(']');
                        i++;
                    }
                    else if (sql[i] == ']')
                    {
                        break;
                    }
                    else
                    {
                        result.Append(sql[i] == '"' ? "\"\"" : sql[i].ToString());
                    }
                }
                result.Append('"');
            }
            return result.ToString();
        }
    }
}
