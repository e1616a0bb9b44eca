// Stand-in for SQL Server's stored procedures: hands every query to SQLite's own provider
// services, and runs a store function that has a command text (the SSDL's stand-in for a stored
// procedure) through SQLiteProcedureCommand, which SQLite's provider can't do with OUTPUT
// parameters.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Lannera.Afx.WinService.Stubs
{
    public class SQLiteProcedureServices : DbProviderServices
    {
        private readonly DbProviderServices _sqliteServices;

        public SQLiteProcedureServices(DbProviderServices sqliteServices)
        {
            _sqliteServices = sqliteServices;
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var function = (commandTree as DbFunctionCommandTree)?.EdmFunction;
            if (function == null || function.CommandTextAttribute == null)
            {
                return _sqliteServices.CreateCommandDefinition(providerManifest, commandTree);
            }
            return CreateCommandDefinition(new SQLiteProcedureCommand(function.CommandTextAttribute, commandTree.Parameters.Select(p => p.Key)));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return _sqliteServices.GetProviderManifestToken(connection);
        }

        /// <summary>
        /// SQLite's own services build the manifest with a method that System.Data.SQLite 2.x no
        /// longer has, so the manifest is built here from the same resources.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            var manifestType = typeof(System.Data.SQLite.EF6.SQLiteProviderFactory).Assembly.GetType("System.Data.SQLite.EF6.SQLiteProviderManifest", true);
            var manifest = RuntimeHelpers.GetUninitializedObject(manifestType);
            var flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            var reader = (XmlReader)manifestType.GetMethod("GetProviderManifest", flags).Invoke(null, null);
            typeof(DbXmlEnabledProviderManifest).GetConstructor(flags, new[] { typeof(XmlReader) }).Invoke(manifest, new object[] { reader });

            var options = new SortedList<string, string>();
            foreach (var pair in manifestToken.Split(';').Select(p => p.Split('=')).Where(p => p.Length == 2))
            {
                options[pair[0].Trim()] = pair[1].Trim();
            }
            manifestType.GetMethod("SetFromOptions", flags).Invoke(manifest, new object[] { options });
            return (DbProviderManifest)manifest;
        }
    }
}
