// Stand-in for the runtime's settings, context, procedure base, utilities and messages: only the
// members that the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using MySqlConnector;

namespace GeneXus.Configuration
{
   public static class Config
   {
      public static string ConfigFileName { get; set; } = "";

      // The appSettings of the settings file; a relative name is taken beside the program.
      internal static Dictionary<string, string> AppSettings( )
      {
         return XDocument.Load(Path.Combine(AppContext.BaseDirectory, ConfigFileName))
            .Descendants("appSettings").Elements("add")
            .ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));
      }
   }
}

namespace GeneXus.Application
{
   public interface IGxContext
   {
      IGxDataStore GetDataStore( string name );
      void SetDefaultTheme( string theme );
      void CommitDataStores( string name, IDataStoreProvider dataStoreProvider );
   }

   public class GxContext : IGxContext
   {
      internal Dictionary<string, IGxDataStore> DataStores = new Dictionary<string, IGxDataStore>(StringComparer.OrdinalIgnoreCase);

      public IGxDataStore GetDataStore( string name )
      {
         return DataStores[name];
      }

      public void SetDefaultTheme( string theme )
      {
      }

      public void CommitDataStores( string name, IDataStoreProvider dataStoreProvider )
      {
         foreach ( IGxDataStore ds in DataStores.Values )
            ds.Db.Commit();
      }
   }
}

namespace GeneXus.Procedure
{
   public class GXProcedure
   {
      protected IGxContext context;
      protected bool IsMain;

      public virtual void initialize( )
      {
      }

      public virtual void cleanup( )
      {
      }
   }
}

namespace GeneXus.Utils
{
   public static class GXUtil
   {
      // The server's major version.
      public static int DbmsVersion( IGxContext context, string dataStore )
      {
         return int.Parse(((string)context.GetDataStore(dataStore).Db.Command("SELECT VERSION() FROM DUAL").ExecuteScalar()).Split('.')[0]);
      }

      // The user of the data store, which names its schema.
      public static string UserId( string key, IGxContext context, IDataStoreProvider dataStoreProvider )
      {
         return new MySqlConnectionStringBuilder(context.GetDataStore("Default").Db.ConnectionString).UserID;
      }
   }
}

namespace GeneXus.Resources
{
   public static class GXResourceManager
   {
      static Dictionary<string, string> messages = new Dictionary<string, string>
      {
         ["GXM_bad_DBMS_version"] = "The database server must be version {0} or later",
         ["GXM_column_exist"] = "Column {0} already exists in table {1}",
         ["GXM_table_exist"] = "Table {0} already exists",
         ["GXM_fileupdate"] = "Updating table {0}{1}",
         ["GXM_filecrea"] = "Creating table {0}{1}",
      };

      public static string GetMessage( string key, object[] args )
      {
         return string.Format(messages[key], args);
      }
   }
}
