/*
 * Checks the two name syncs against a freshly reset database: first the rows each sync leaves
 * behind, then a run of the example program while another connection holds a row lock.
 */
using System;
using System.Diagnostics;
using GeneXus.Configuration;
using MySqlConnector;
using Xunit;
using static Jalnora.Security.API.Tests.ReorganizationTests;

namespace Jalnora.Security.API.Tests
{
   public class LoadRedundancyTests
   {
      static string Names( string table, string owner )
      {
         // Joins the owner, permission GUID and kept name of every row into one ordered string,
         // showing a null name as 'null', so one assertion covers the whole table.
         return Query("SELECT GROUP_CONCAT(" + owner + ", ' ', AppPrmGUID, ' ', NVL(AppPrmName, 'null') ORDER BY " + owner + ", AppPrmGUID SEPARATOR ', ') FROM " + table) as string;
      }

      public LoadRedundancyTests( )
      {
         Reset();
         // The syncs' parameterless constructors load their data stores from this settings file.
         Config.ConfigFileName = "client.exe.config";
      }

      // Stale and missing copies take the permission's name; a row with no permission keeps its own.
      [Fact]
      public void RoleSyncRewritesStaleNames( )
      {
         new roleappprmloadredundancy().execute();
         Assert.Equal("10 prm-1 Read orders, 10 prm-2 Write orders, 11 prm-1 Read orders, 12 prm-3 Admin, 12 prm-9 Gone", Names("RoleAppPrm", "RoleId"));
      }

      [Fact]
      public void UserSyncRewritesStaleNames( )
      {
         new userappprmloadredundancy().execute();
         Assert.Equal("user-a prm-1 Read orders, user-a prm-2 Write orders, user-b prm-2 Write orders, user-c prm-3 Admin, user-c prm-8 Old", Names("UserAppPrm", "UserGUID"));
      }

      // The select takes its locks with NOWAIT: a row locked elsewhere fails the sync at once instead
      // of waiting, and nothing of it is committed.
      [Fact]
      public void ALockedRowFailsTheSyncAtOnce( )
      {
         string before = Names("RoleAppPrm", "RoleId");
         using MySqlConnection connection = new MySqlConnection(Gam);
         connection.Open();
         using MySqlTransaction transaction = connection.BeginTransaction();
         new MySqlCommand("SELECT AppPrmName FROM RoleAppPrm WHERE RoleId = 11 FOR UPDATE", connection, transaction).ExecuteScalar();
         Stopwatch watch = Stopwatch.StartNew();
         // Runs as a separate process on its own connection, so the lock taken above blocks it.
         string output = RunProgram("examples/loadredundancy", "loadredundancy.dll", "", out int exitCode);
         Assert.True(watch.Elapsed.TotalSeconds < 20);
         Assert.NotEqual(0, exitCode);
         Assert.Contains("Lock wait timeout exceeded", output);
         transaction.Rollback();
         // Once the lock is released the names match the earlier snapshot, so the failed run left
         // nothing behind.
         Assert.Equal(before, Names("RoleAppPrm", "RoleId"));
      }
   }
}
