// Stands in for the enterprise server's history queries: a WebServiceQuery (filter, join, variables, ordering) evaluated over the runs held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// Selects, sorts and pages rows with a <see cref="WebServiceQuery"/> as the history grids write
    /// it: conditions such as "this.started &gt;= :value and this.started &lt;= :value2",
    /// "size(this.reports) = :value" or "rb.type = 'x'" joined by and / or with parentheses, an
    /// optional "join this.collection as alias" (a row is selected when one element of the
    /// collection meets the filter), and sort orders on fields.
    /// </summary>
    public class HistoryQuery
    {
        private readonly IDictionary<string, string> aliases;

        private readonly IDictionary<string, Func<object, object>> computed;

        /// <summary>
        /// Creates a query evaluator.
        /// </summary>
        /// <param name="aliases">Field names that name another member of the rows (e.g. "id" for "ProcessId").</param>
        /// <param name="computed">Fields computed from a row (e.g. "recordsProcessed").</param>
        public HistoryQuery(IDictionary<string, string> aliases, IDictionary<string, Func<object, object>> computed)
        {
            this.aliases = new Dictionary<string, string>(aliases ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
            this.computed = new Dictionary<string, Func<object, object>>(computed ?? new Dictionary<string, Func<object, object>>(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The rows the query selects, in the query's order (the given order where it names none).
        /// </summary>
        public List<T> Select<T>(IEnumerable<T> rows, WebServiceQuery query)
        {
            List<T> selected = new List<T>();
            Node filter = null;
            string joinPath = null;
            string joinAlias = null;
            Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.Ordinal);

            if (query != null)
            {
                if (!string.IsNullOrWhiteSpace(query.filter))
                {
                    filter = new Parser(query.filter).Parse();
                }
                if (query.variables != null)
                {
                    foreach (MapEntry entry in query.variables.Where(entry => entry != null && entry.key != null))
                    {
                        variables[entry.key] = entry.value;
                    }
                }
                if (!string.IsNullOrWhiteSpace(query.join))
                {
                    Match join = Regex.Match(query.join.Trim(), @"^join\s+(\S+)\s+as\s+(\w+)$", RegexOptions.IgnoreCase);
                    if (!join.Success)
                    {
                        throw new ArgumentException("The server does not understand the join: " + query.join);
                    }
                    joinPath = join.Groups[1].Value;
                    joinAlias = join.Groups[2].Value;
                }
            }

            foreach (T row in rows)
            {
                if (joinPath == null)
                {
                    if (filter == null || filter.IsTrue(new Scope(this, row, null, null, variables)))
                    {
                        selected.Add(row);
                    }
                    continue;
                }

                IEnumerable elements = Resolve(row, joinPath, null, null) as IEnumerable;
                if (elements == null)
                {
                    continue;
                }
                foreach (object element in elements)
                {
                    if (filter == null || filter.IsTrue(new Scope(this, row, joinAlias, element, variables)))
                    {
                        selected.Add(row);
                        break;
                    }
                }
            }

            if (query != null && query.ordering != null && query.ordering.Length > 0)
            {
                List<KeyValuePair<int, T>> numbered = selected.Select((row, index) => new KeyValuePair<int, T>(index, row)).ToList();
                numbered.Sort((a, b) =>
                {
                    foreach (ESDSortOrder order in query.ordering.Where(order => order != null && !string.IsNullOrEmpty(order.field)))
                    {
                        int compared = Compare(SortValue(a.Value, order.field), SortValue(b.Value, order.field));
                        if (compared != 0)
                        {
                            return order.ascending ? compared : -compared;
                        }
                    }
                    return a.Key.CompareTo(b.Key);
                });
                selected = numbered.Select(pair => pair.Value).ToList();
            }

            return selected;
        }

        /// <summary>
        /// One page of the rows the query selects; start counts from 0.
        /// </summary>
        public List<T> Page<T>(IEnumerable<T> rows, WebServiceQuery query, long start, long count)
        {
            IEnumerable<T> page = Select(rows, query).Skip((int)Math.Max(0, start));
            return (count > 0 ? page.Take((int)Math.Min(count, int.MaxValue)) : page).ToList();
        }

        private object SortValue(object row, string field)
        {
            object value = Resolve(row, field, null, null);
            ICollection collection = value as ICollection;
            return collection != null && !(value is string) ? collection.Count : value;
        }

        /// <summary>
        /// The value of a field path ("this.name", "name", "alias.type", "size(this.reports)").
        /// </summary>
        private object Resolve(object row, string path, string alias, object aliasValue)
        {
            path = path.Trim();
            Match size = Regex.Match(path, @"^size\((.*)\)$", RegexOptions.IgnoreCase);
            if (size.Success)
            {
                object inner = Resolve(row, size.Groups[1].Value, alias, aliasValue);
                ICollection collection = inner as ICollection;
                return collection == null ? 0 : collection.Count;
            }

            string[] parts = path.Split('.');
            object current = row;
            int first = 0;
            if (parts[0] == "this")
            {
                first = 1;
            }
            else if (alias != null && parts[0] == alias)
            {
                current = aliasValue;
                first = 1;
            }

            for (int i = first; i < parts.Length && current != null; i++)
            {
                current = Member(current, parts[i]);
            }
            return current;
        }

        private object Member(object target, string name)
        {
            Func<object, object> compute;
            if (computed.TryGetValue(name, out compute))
            {
                object value = compute(target);
                if (value != null)
                {
                    return value;
                }
            }

            string realName;
            if (aliases.TryGetValue(name, out realName) && FindProperty(target.GetType(), realName) != null)
            {
                name = realName;
            }

            PropertyInfo property = FindProperty(target.GetType(), name);
            if (property == null)
            {
                throw new ArgumentException(string.Format("{0} has no field '{1}'.", target.GetType().Name, name));
            }
            return property.GetValue(target, null);
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(property => string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Compares two values as dates, numbers or text, whichever both can be read as.
        /// </summary>
        private static int Compare(object left, object right)
        {
            if (left == null || right == null)
            {
                return left == null ? (right == null ? 0 : -1) : 1;
            }

            DateTime leftDate, rightDate;
            if ((left is DateTime || right is DateTime) && TryDate(left, out leftDate) && TryDate(right, out rightDate))
            {
                return leftDate.CompareTo(rightDate);
            }

            decimal leftNumber, rightNumber;
            if (TryNumber(left, out leftNumber) && TryNumber(right, out rightNumber))
            {
                return leftNumber.CompareTo(rightNumber);
            }

            return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture),
                Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        private static bool TryDate(object value, out DateTime date)
        {
            if (value is DateTime)
            {
                date = ((DateTime)value).Kind == DateTimeKind.Utc ? ((DateTime)value).ToLocalTime() : (DateTime)value;
                return true;
            }
            return DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        private static bool TryNumber(object value, out decimal number)
        {
            if (value is bool || value is DateTime)
            {
                number = 0;
                return false;
            }
            return decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        #region Filter

        private class Scope
        {
            public Scope(HistoryQuery query, object row, string alias, object aliasValue, IDictionary<string, object> variables)
            {
                Query = query;
                Row = row;
                Alias = alias;
                AliasValue = aliasValue;
                Variables = variables;
            }

            public HistoryQuery Query { get; private set; }
            public object Row { get; private set; }
            public string Alias { get; private set; }
            public object AliasValue { get; private set; }
            public IDictionary<string, object> Variables { get; private set; }
        }

        private abstract class Node
        {
            public abstract bool IsTrue(Scope scope);
        }

        private class Logical : Node
        {
            public bool And;
            public Node Left;
            public Node Right;

            public override bool IsTrue(Scope scope)
            {
                return And ? Left.IsTrue(scope) && Right.IsTrue(scope) : Left.IsTrue(scope) || Right.IsTrue(scope);
            }
        }

        private class Not : Node
        {
            public Node Inner;

            public override bool IsTrue(Scope scope)
            {
                return !Inner.IsTrue(scope);
            }
        }

        private class Condition : Node
        {
            public string Left;
            public string Operator;
            public string Right;

            public override bool IsTrue(Scope scope)
            {
                object left = Value(scope, Left);
                object right = Value(scope, Right);
                IEnumerable many = left as IEnumerable;
                if (many != null && !(left is string))
                {
                    // A list field (e.g. the comments of a process) meets the condition when one of its items does.
                    return many.Cast<object>().Any(item => Test(item, right));
                }
                return Test(left, right);
            }

            private bool Test(object left, object right)
            {
                switch (Operator)
                {
                    case "=":
                        return Compare(left, right) == 0 && (left == null) == (right == null);
                    case "!=":
                    case "<>":
                        return Compare(left, right) != 0;
                    case "<":
                        return left != null && right != null && Compare(left, right) < 0;
                    case ">":
                        return left != null && right != null && Compare(left, right) > 0;
                    case "<=":
                        return left != null && right != null && Compare(left, right) <= 0;
                    case ">=":
                        return left != null && right != null && Compare(left, right) >= 0;
                    case "like":
                        return left != null && right != null && Like(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture));
                    default:
                        throw new ArgumentException("The server does not understand the operator " + Operator);
                }
            }

            private static bool Like(string text, string pattern)
            {
                string regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            private static object Value(Scope scope, string operand)
            {
                if (operand.StartsWith(":", StringComparison.Ordinal))
                {
                    object value;
                    if (!scope.Variables.TryGetValue(operand.Substring(1), out value))
                    {
                        throw new ArgumentException("The query has no variable " + operand);
                    }
                    return value;
                }
                if (operand.StartsWith("'", StringComparison.Ordinal))
                {
                    return operand.Substring(1, operand.Length - 2).Replace("''", "'");
                }
                decimal number;
                if (decimal.TryParse(operand, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return number;
                }
                if (string.Equals(operand, "null", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                return scope.Query.Resolve(scope.Row, operand, scope.Alias, scope.AliasValue);
            }
        }

        /// <summary>
        /// Reads a filter: or of ands of conditions, "not" and parentheses.
        /// </summary>
        private class Parser
        {
            private readonly List<string> tokens = new List<string>();
            private int position;

            public Parser(string text)
            {
                MatchCollection matches = Regex.Matches(text,
                    @"\s*('(?:[^']|'')*'|:\w+|<=|>=|<>|!=|=|<|>|\(|\)|size\([^)]*\)|[\w.]+)");
                int end = 0;
                foreach (Match match in matches)
                {
                    if (match.Index != end)
                    {
                        break;
                    }
                    tokens.Add(match.Groups[1].Value);
                    end = match.Index + match.Length;
                }
                if (text.Substring(end).Trim().Length > 0)
                {
                    throw new ArgumentException("The server does not understand the filter: " + text);
                }
            }

            public Node Parse()
            {
                Node node = ParseOr();
                if (position != tokens.Count)
                {
                    throw new ArgumentException("The server does not understand the filter near: " + tokens[position]);
                }
                return node;
            }

            private Node ParseOr()
            {
                Node node = ParseAnd();
                while (Accept("or"))
                {
                    node = new Logical { And = false, Left = node, Right = ParseAnd() };
                }
                return node;
            }

            private Node ParseAnd()
            {
                Node node = ParseUnary();
                while (Accept("and"))
                {
                    node = new Logical { And = true, Left = node, Right = ParseUnary() };
                }
                return node;
            }

            private Node ParseUnary()
            {
                if (Accept("not"))
                {
                    return new Not { Inner = ParseUnary() };
                }
                if (Accept("("))
                {
                    Node inner = ParseOr();
                    Expect(")");
                    return inner;
                }
                string left = Next();
                string op = Next();
                string lower = op.ToLowerInvariant();
                if (lower != "like" && !Regex.IsMatch(op, @"^(<=|>=|<>|!=|=|<|>)$"))
                {
                    throw new ArgumentException("The server does not understand the operator " + op);
                }
                return new Condition { Left = left, Operator = lower, Right = Next() };
            }

            private bool Accept(string token)
            {
                if (position < tokens.Count && string.Equals(tokens[position], token, StringComparison.OrdinalIgnoreCase))
                {
                    position++;
                    return true;
                }
                return false;
            }

            private void Expect(string token)
            {
                if (!Accept(token))
                {
                    throw new ArgumentException("The filter lacks '" + token + "'.");
                }
            }

            private string Next()
            {
                if (position >= tokens.Count)
                {
                    throw new ArgumentException("The filter ends too early.");
                }
                return tokens[position++];
            }
        }

        #endregion
    }
}
