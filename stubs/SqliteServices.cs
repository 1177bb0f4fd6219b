// Stand-in for SQL Server: SQLite through Mono.Data.Sqlite.
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

/// <summary>
/// Commands from SQL Server's generator have their text rewritten into SQLite syntax by string
/// replacement.
/// </summary>
public class SqliteConfiguration : DbConfiguration
{
    public SqliteConfiguration() => SetProviderServices("Mono.Data.Sqlite", new SqliteServices());
}

class SqliteServices : DbProviderServices
{
    protected override DbProviderManifest GetDbProviderManifest(string token) => SqlProviderServices.Instance.GetProviderManifest(token);
    /// <summary>
    /// Fixed, unlike SQL Server's provider, which reads the server version.
    /// </summary>
    protected override string GetDbProviderManifestToken(DbConnection connection) => "2008";
    protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest manifest, DbCommandTree tree)
    {
        var sqlCommand = SqlProviderServices.Instance.CreateCommandDefinition(tree).CreateCommand();
        var command = new SqliteCommand(Regex.Replace(sqlCommand.CommandText, @"(?s)TOP \((\d+)\)(.*)", "$2 LIMIT $1")
            .Replace("INSERT", "INSERT INTO").Replace("DELETE", "DELETE FROM").Replace("\nSELECT", ";\nSELECT")
            .Replace("@@ROWCOUNT", "changes()").Replace("scope_identity()", "last_insert_rowid()"));
        foreach (DbParameter parameter in sqlCommand.Parameters)
            command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value));
        return CreateCommandDefinition(command);
    }
}
