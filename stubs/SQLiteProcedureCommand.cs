// Stand-in for a call of a SQL Server stored procedure: runs the procedure's SQL through a
// SQLiteCommand on the same connection and transaction with the input parameters, and puts the
// first column of the last row it returns into the output parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.SQLite;
using System.Linq;

namespace Lannera.Afx.WinService.Stubs
{
    public class SQLiteProcedureCommand : DbCommand, ICloneable
    {
        // The BCL has no public concrete DbParameterCollection; this one takes output parameters.
        private readonly EntityParameterCollection _parameters = new EntityCommand().Parameters;

        public SQLiteProcedureCommand(string commandText, IEnumerable<string> parameterNames)
        {
            CommandText = commandText;
            foreach (var name in parameterNames)
            {
                _parameters.Add(new EntityParameter { ParameterName = name });
            }
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection => _parameters;

        /// <summary>
        /// Copies only the command text and the parameter names, so values, directions, connection
        /// and transaction start at their defaults. SqlCommand.Clone, by contrast, copies all of
        /// them.
        /// </summary>
        public object Clone()
        {
            return new SQLiteProcedureCommand(CommandText, _parameters.Cast<DbParameter>().Select(p => p.ParameterName));
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            object lastValue = DBNull.Value;
            using (var command = new SQLiteCommand(CommandText, (SQLiteConnection)Connection, (SQLiteTransaction)Transaction))
            {
                foreach (DbParameter parameter in _parameters)
                {
                    if (parameter.Direction == ParameterDirection.Input)
                    {
                        command.Parameters.Add(new SQLiteParameter(parameter.ParameterName, parameter.Value));
                    }
                }
                using (var reader = command.ExecuteReader())
                {
                    do
                    {
                        while (reader.Read())
                        {
                            lastValue = reader.GetValue(0);
                        }
                    } while (reader.NextResult());
                }
            }
            foreach (DbParameter parameter in _parameters)
            {
                if (parameter.Direction != ParameterDirection.Input)
                {
                    parameter.Value = lastValue;
                }
            }
            // Always returns an empty reader, whereas a real procedure call returns the rows the
            // procedure selects.
            return new DataTable().CreateDataReader();
        }

        /// <summary>
        /// Throws instead of running the SQL, as a real command would.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            throw new NotSupportedException();
        }

        public override object ExecuteScalar()
        {
            throw new NotSupportedException();
        }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new EntityParameter();
        }
    }
}
