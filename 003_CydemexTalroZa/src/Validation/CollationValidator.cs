/*
 * Checks SQL text for temporary-table definitions whose text columns lack an explicit collation. A
 * regex finds each CREATE TABLE # start, and a recursive scan that tracks open parentheses on a
 * stack finds the matching closing parenthesis. The cut-out definition must contain as many
 * database_default markers as char, varchar, text, nchar, nvarchar and ntext type names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Validation
{
    /// <summary>
    /// Tämä luokka hakee query stringistä CREATE TABLE #  blockkinen ja tarkistaa, ettei ko. blokissa ole kokoavuusongelmia
    /// </summary>
    public class CollationValidator
    {
        private static bool internalCollationCheckIsOK = false;

        /// <summary>
        /// Calls to this method are compiled away in any caller built without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Validate(string command)
        {
            if (internalCollationCheckIsOK || command == null)
            {
                return;
            }
            if (!CollationCheck.DoCheck)
            {
                return;
            }

            List<int> indexes = GetCreateTableStartIndexes(command);


            Stack<string> s = new Stack<string>();

            foreach (int startIndex in indexes)
            {
                int endIndex = -1;

                bool first = true;

                s.Clear();

                // A result of -1 means the parentheses after the start never balance.
                endIndex = GetCreateTableEndIndexRecursive(command, startIndex, s, first);

                if (endIndex == -1)
                {
                    throw new Exception("Matchande parenteser saknas i uttrycket \"CREATE TABLE #...\". Saknas BeginUpdate-EndUpdate i Delphi-kod?");
                }
                string createTableExpression = command.Substring(startIndex, endIndex + 1 - startIndex);

                ValidateExpression(createTableExpression);
            }
        }

        private static List<int> GetCreateTableStartIndexes(string command)
        {
            // Matches CREATE TABLE #, CREATE TABLE tempdb..# and forms with no spaces, in any
            // letter case.
            Match m = Regex.Match(command, @"CREATE\s*TABLE\s*(tempdb)?\.{0,2}#", RegexOptions.IgnoreCase);
            List<int> indexes = new List<int>();
            for (; m.Success; m = m.NextMatch())
            {
                indexes.Add(m.Index);
            }
            return indexes;
        }

        private static int GetCreateTableEndIndexRecursive(string expression, int startIndex, Stack<string> s, bool first)
        {
            int endIndex = -1;

            int leftPar = expression.IndexOf('(', startIndex);

            int rightPar = expression.IndexOf(')', startIndex);

            
            //inte första eller senaste iterationen och cmd i format: CREATE TABLE blabla..(pa1 char not null,...)
            if (s.Count == 0 && !first)
            {
                // An empty stack after the first step means the last ')' just closed the outer
                // list, and that ')' sits at startIndex - 1. In "CREATE TABLE #t (a char(10)
                // COLLATE database_default)" the scan pushes at "(a", pushes at "(10", pops twice
                // and returns the index of the final ')'.
                return (startIndex - 1);
            }

            first = false;

            //ipar före kpar
            if (leftPar != -1 && leftPar < rightPar)
            {
                s.Push("(");

                endIndex = GetCreateTableEndIndexRecursive(expression, leftPar + 1, s, first);
            }
            else if (rightPar != -1 && s.Count > 0)
            {
                s.Pop();

                endIndex = GetCreateTableEndIndexRecursive(expression, rightPar + 1, s, first);
            }

            return endIndex;

        }

        private static void ValidateExpression(string expression)
        {
            // Counts type names preceded by whitespace or '[' and followed by a non-word
            // character, so a column named "textdata" is not counted. Two nvarchar columns with
            // one COLLATE database_default give 2 against 1 and throw.
            int textColumnsCount = Regex.Matches(expression, @"[\s[](char|varchar|text|nchar|nvarchar|ntext)[^\w]", RegexOptions.IgnoreCase).Count;
            
            int collationDefaultColumns = Regex.Matches(expression, @"\sdatabase_default[^\w]", RegexOptions.IgnoreCase).Count;

            if (textColumnsCount != collationDefaultColumns)
            {
                // Tässä vaiheessa vika tulee korjata, ei tämän luokan
                throw new ArgumentException("'COLLATE DATABASE_DEFAULT' har inte angivits explicit vid skapande av temptabell.");
            }
        }
    }
}
