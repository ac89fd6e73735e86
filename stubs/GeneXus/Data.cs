// Stand-in for the runtime's data access: data stores, statements and cursors over MySqlConnector,
// on the MariaDB server that stands in for Oracle. Only the members that the project calls.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GeneXus.Application;
using GeneXus.Configuration;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier.ADO;
using MySqlConnector;

namespace GeneXus.Data
{
   public interface IGxDataStore
   {
      GxDataStore Db { get; }
   }

   public static class DataStoreUtil
   {
      // Each setting "Connection-<name>" is the connection string of the data store of that name.
      public static void LoadDataStores( IGxContext context )
      {
         foreach ( KeyValuePair<string, string> setting in Config.AppSettings() )
            if ( setting.Key.StartsWith("Connection-") )
               ((GxContext)context).DataStores[setting.Key.Substring(11)] = new GxDataStore(setting.Value);
      }
   }

   // One connection, opened when first used; its work stays in a transaction until Commit.
   public class GxDataStore : IGxDataStore
   {
      internal string ConnectionString;
      MySqlConnection connection;
      MySqlTransaction transaction;

      public GxDataStore( string connectionString )
      {
         ConnectionString = connectionString;
      }

      public GxDataStore Db => this;

      internal void Commit( )
      {
         transaction?.Commit();
         transaction = null;
      }

      // Maps the few Oracle spellings that MariaDB lacks, and :Name parameters to @Name.
      internal MySqlCommand Command( string sql )
      {
         if ( connection == null )
         {
            connection = new MySqlConnection(ConnectionString);
            connection.Open();
         }
         transaction ??= connection.BeginTransaction();
         sql = sql.Replace("NVARCHAR2", "NVARCHAR").Replace("NCLOB", "CLOB").Replace("CASCADE CONSTRAINTS", "CASCADE");
         sql = Regex.Replace(sql, @"FOR UPDATE OF [\w.]+", "FOR UPDATE");
         sql = Regex.Replace(sql, @":(\w+)", "@$1");
         Match drop = Regex.Match(sql, @"^\s*DROP INDEX (\w+)\s*$");
         if ( drop.Success )
         {
            using MySqlCommand find = new MySqlCommand("SELECT TABLE_NAME FROM information_schema.STATISTICS WHERE TABLE_SCHEMA = DATABASE() AND INDEX_NAME = @name", connection, transaction);
            find.Parameters.AddWithValue("@name", drop.Groups[1].Value);
            if ( find.ExecuteScalar() is string table )
               sql += " ON \"" + table + "\"";
         }
         return new MySqlCommand(sql, connection, transaction);
      }
   }
}

namespace GeneXus.Data.ADO
{
   public static class GxErrorMask
   {
      public const int GX_NOMASK = 1;
      public const int GX_MASKLOOPLOCK = 32;
   }

   public enum GXType
   {
      Int32, Number, VarChar
   }

   public enum GxCacheFrequency
   {
      OFF
   }

   public class ParDef
   {
      internal string Name;
      public bool ChkEmpty;

      public ParDef( string name, GXType type, int length, int decimals )
      {
         Name = name;
      }
   }

   public class GxCommand
   {
      GxDataStore db;
      string stmt;
      public int ErrorMask;

      public GxCommand( GxDataStore db, string stmt, IGxDataStore dataStore, int timeout, bool hold, bool cached, object parms )
      {
         this.db = db;
         this.stmt = stmt;
      }

      // Mask 33 (32 | 1) lets a failing statement surface; 36 (32 | 4) lets it pass.
      public void ExecuteStmt( )
      {
         try
         {
            using MySqlCommand cmd = db.Command(stmt);
            cmd.ExecuteNonQuery();
         }
         catch ( MySqlException ) when ( (ErrorMask & 4) != 0 )
         {
         }
      }

      public void Drop( )
      {
      }
   }
}

namespace GeneXus.Data.NTier
{
   public interface IFieldGetter
   {
      string getString( int col, int size );
      long getLong( int col );
      int getInt( int col );
   }

   public interface IFieldSetter
   {
      void SetParameter( int index, object value );
   }

   public interface IDataStoreHelper
   {
      CursorDef[] getCursors( );
      void getResults( int cursor, IFieldGetter rslt, Object[] buf );
      void setParameters( int cursor, IFieldSetter rslt, Object[] parms );
   }

   public class DataStoreHelperBase
   {
      public void setParameters( int cursor, IFieldSetter rslt, Object[] parms )
      {
         for ( int i = 0; i < parms.Length; i++ )
            rslt.SetParameter(i, parms[i]);
      }
   }

   public interface IDataStoreProvider
   {
      void execute( int cursor );
      void execute( int cursor, Object[] parms );
      int getStatus( int cursor );
      void readNext( int cursor );
      void close( int cursor );
   }

   // Runs the helper's cursors on the data store "Default". A select is read whole at execute, so
   // that a statement can run on the same connection while its rows are walked.
   public class DataStoreProvider : IDataStoreProvider, IFieldGetter, IFieldSetter
   {
      IGxContext context;
      IDataStoreHelper helper;
      Object[][] buffers;
      CursorDef[] cursors;
      Queue<object[]>[] rows;
      int[] status;
      object[] row;
      MySqlCommand command;
      Object[] parDefs;

      public DataStoreProvider( IGxContext context, IDataStoreHelper helper, Object[][] buffers )
      {
         this.context = context;
         this.helper = helper;
         this.buffers = buffers;
         cursors = helper.getCursors();
         rows = new Queue<object[]>[cursors.Length];
         status = new int[cursors.Length];
      }

      public void execute( int cursor )
      {
         execute(cursor, new Object[] {});
      }

      public void execute( int cursor, Object[] parms )
      {
         CursorDef def = cursors[cursor];
         using ( command = context.GetDataStore("Default").Db.Command(def.Stmt) )
         {
            parDefs = def.Parms;
            helper.setParameters(cursor, this, parms);
            if ( ! def.Select )
            {
               command.ExecuteNonQuery();
               return;
            }
            rows[cursor] = new Queue<object[]>();
            using MySqlDataReader reader = command.ExecuteReader();
            while ( reader.Read() )
            {
               object[] values = new object[reader.FieldCount];
               reader.GetValues(values);
               rows[cursor].Enqueue(values);
            }
         }
         readNext(cursor);
      }

      // 101 once past the last row.
      public int getStatus( int cursor )
      {
         return status[cursor];
      }

      public void readNext( int cursor )
      {
         status[cursor] = rows[cursor].Count == 0 ? 101 : 0;
         if ( status[cursor] == 0 )
         {
            row = rows[cursor].Dequeue();
            helper.getResults(cursor, this, buffers[cursor]);
         }
      }

      public void close( int cursor )
      {
         rows[cursor] = null;
      }

      public string getString( int col, int size )
      {
         return Convert.ToString(row[col - 1]);
      }

      public long getLong( int col )
      {
         return Convert.ToInt64(row[col - 1]);
      }

      public int getInt( int col )
      {
         return Convert.ToInt32(row[col - 1]);
      }

      public void SetParameter( int index, object value )
      {
         command.Parameters.AddWithValue("@" + ((ParDef)parDefs[index]).Name, value);
      }
   }
}

namespace GeneXus.Data.NTier.ADO
{
   public class CursorDef
   {
      internal string Stmt;
      internal Object[] Parms;
      internal bool Select;

      // A select.
      public CursorDef( string name, string stmt, bool current, int errMask, bool hold, IDataStoreHelper parent, Object[] parms, int fetchSize, GxCacheFrequency cacheFrequency, bool forUpdate, bool singleRow )
      {
         Stmt = stmt;
         Parms = parms;
         Select = true;
      }

      // A statement.
      public CursorDef( string name, string stmt, int errMask, Object[] parms )
      {
         Stmt = stmt;
         Parms = parms;
      }
   }
}
