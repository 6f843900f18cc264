/*
 * Runs a text SQL query on a new SMSDbContext and turns each result row into a T through a
 * caller-supplied mapper.
 */
using Microsoft.EntityFrameworkCore;
using SMS_Vellaria.DataContext;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;

namespace SMS_Vellaria.Variable
{
    public static class SqlQueryExtensions
    {
        public static List<T> RawSqlQuery<T>(string query, Func<DbDataReader, T> map)
        {
            // The parameterless constructor means OnConfiguring takes the static ConnectionString;
            // the context is disposed when the method returns.
            using (var context = new SMSDbContext())
            {
                using (var command = context.Database.GetDbConnection().CreateCommand())
                {
                    command.CommandText = query;
                    command.CommandType = CommandType.Text;
                    // The connection from GetDbConnection is not opened on its own, and
                    // ExecuteReader needs it open.
                    context.Database.OpenConnection();

                    using (var result = command.ExecuteReader())
                    {
                        var entities = new List<T>();

                        // map sees the reader on the current row and should only read its fields;
                        // a query with no rows gives an empty list.
                        while (result.Read())
                        {
                            entities.Add(map(result));
                        }

                        return entities;
                    }
                }
            }
        }
    }
}
