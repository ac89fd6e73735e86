/*
 * Drives the reorganization program end to end. A test optionally runs a setup statement, then
 * starts the built program with command-line options. It compares the program's console output and
 * exit code, and the columns and indexes read from information_schema. All tests share one
 * database, so the assembly attribute below runs them one at a time. Expected output is built from
 * Counts, the record-count lines, and Blocks, one line per block in run order.
 */
using System;
using System.Diagnostics;
using System.IO;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalnora.Security.API.Tests
{
   // Each test resets the stand-in database, then runs the program as a user starts it.
   public class ReorganizationTests
   {
      /// <summary>
      /// Connection string for the database the program works on; the tests read and change it
      /// directly.
      /// </summary>
      internal const string Gam = "Server=127.0.0.1;Port=3307;Database=gam;User Id=gam;Password=gam";
      /// <summary>
      /// Four levels up from the test build folder, that is from
      /// tests/bin/&lt;configuration&gt;/&lt;framework&gt;/ to the project root.
      /// </summary>
      internal static string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

      const string Counts = "Repository: 2 rows\nSession: 3 rows\nSecurityPolicy: 1 rows\nSessionHistory: 4 rows\nUser: 3 rows\nEventSuscription: 2 rows\n";
      const string Blocks = "Updating table Repository\nUpdating table Session\nUpdating table SecurityPolicy\nUpdating table SessionHistory\n" +
         "Updating table User\nCreating table SysConnectionConfig\nUpdating table EventSuscription\n";
      /// <summary>
      /// Repository's columns before the upgrade; UpgradesTheDatabase expects the same list with
      /// each (4,0) widened to (8,0).
      /// </summary>
      const string RepositoryBefore = "RepId decimal(9,0) RepUserSessionCacheTimeout decimal(4,0) RepUserTimeToUnblock decimal(4,0) RepUserRecPwdKeyTimeOut decimal(4,0) RepUserActTimeOut decimal(4,0)";
      const string SysConnectionConfig = "SysConnCfgKey char(40) SysConnCfgRep char(40) SysConnCfgName varchar(120) SysConnCfgUser varchar(100) SysConnCfgPwd char(254) SysConnCfgJson longtext";

      internal static string Run( string file, string args, out int exitCode )
      {
         using Process process = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true });
         // Standard output is read to the end before standard error, so a program's error text
         // always comes after all of its normal output in the result.
         string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
         process.WaitForExit();
         exitCode = process.ExitCode;
         return output;
      }

      internal static void Reset( string setup = null )
      {
         // A nonzero exit from the start script fails the test before any setup runs.
         Run(Path.Combine(Root, "stubs/oracle/start"), "", out int exitCode);
         Assert.Equal(0, exitCode);
         if ( setup != null )
            Query(setup);
      }

      internal static object Query( string sql, string table = "" )
      {
         using MySqlConnection connection = new MySqlConnection(Gam);
         connection.Open();
         MySqlCommand command = new MySqlCommand(sql, connection);
         command.Parameters.AddWithValue("@table", table);
         return command.ExecuteScalar();
      }

      static string Columns( string table )
      {
         // GROUP_CONCAT over no rows gives NULL, so a missing table yields null rather than an
         // empty string.
         return Query("SELECT GROUP_CONCAT(COLUMN_NAME, ' ', COLUMN_TYPE ORDER BY ORDINAL_POSITION SEPARATOR ' ') FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = 'gam' AND TABLE_NAME = @table", table) as string;
      }

      static string Indexes( string table )
      {
         // Each index becomes NAME(col1,col2) with its columns in key order, and the indexes are
         // joined in name order, for example PRIMARY(EveSusId) UEVENTSUSCRIPTION(...).
         return Query("SELECT GROUP_CONCAT(i ORDER BY i SEPARATOR ' ') FROM (SELECT CONCAT(INDEX_NAME, '(', GROUP_CONCAT(COLUMN_NAME ORDER BY SEQ_IN_INDEX), ')') i " +
            "FROM information_schema.STATISTICS WHERE TABLE_SCHEMA = 'gam' AND TABLE_NAME = @table GROUP BY INDEX_NAME) x", table) as string;
      }

      // Runs a program of this project from its build folder, as built beside the tests.
      internal static string RunProgram( string folder, string dll, string options, out int exitCode )
      {
         // Maps the test build folder onto the program's, for example <Root>/tests/bin/Debug/x/ to
         // <Root>/src/bin/Debug/x/. The program must therefore be built with the same
         // configuration and framework.
         string program = AppContext.BaseDirectory.Replace(Path.Combine(Root, "tests"), Path.Combine(Root, folder));
         return Run("dotnet", Path.Combine(program, dll) + " " + options, out exitCode);
      }

      static string Reorganize( string options, out int exitCode )
      {
         return RunProgram("src", "reorganization.dll", options, out exitCode);
      }

      [Fact]
      public void UpgradesTheDatabase( )
      {
         Reset();
         Assert.Equal(Counts + Blocks + "Reorganization completed\n", Reorganize("", out int exitCode));
         Assert.Equal(0, exitCode);
         // Every Repository column of (4,0) is widened to (8,0), while the key stays decimal(9,0).
         Assert.Equal(RepositoryBefore.Replace("(4,0)", "(8,0)"), Columns("Repository"));
         Assert.Equal("SecPolId decimal(9,0) SecPolFrecMinChangePwd decimal(8,0) SecPolOauthTokenExpire decimal(8,0) SecPolSesTimeOut decimal(8,0)", Columns("SecurityPolicy"));
         Assert.EndsWith("SesDate datetime SesEndedByOtherLogin decimal(1,0) SesOTPExpire datetime SesOTP varchar(250) SesIdToken varchar(2000)", Columns("Session"));
         Assert.Equal("SesHisId decimal(12,0) SesHisEndedByOtherLogin decimal(1,0) SesHisIdToken varchar(2000)", Columns("SessionHistory"));
         Assert.Equal("UserGUID char(40) UserLastFailedLoginAttempt datetime UserFailedLoginAttempts decimal(3,0) UserOTPFailedAttempts decimal(3,0) UserOTPLastDateRequestCode datetime " +
            "UserOTPDailyNumberCodes decimal(4,0) UserOTPLastLockedDate datetime UserOTPNumberLocked decimal(3,0) UserEnableTwoFactorAuth decimal(1,0)", Columns("User"));
         Assert.Equal(SysConnectionConfig, Columns("SysConnectionConfig"));
         Assert.Equal("PRIMARY(SysConnCfgKey,SysConnCfgRep,SysConnCfgName)", Indexes("SysConnectionConfig"));
         Assert.Equal("ISESOPESYS(OpeSysId) ISESUSER(UserGUID,RepId) PRIMARY(SesToken) USESPARENTTOKENUSERSTS(SesExtToken,UserGUID,SesSts) " +
            "USESREFRESHTOKEN(RepId,SesType,SesSts,SesAppId,SesRefreshToken) USESREPPARENTTOKENUSERSTS(RepId,SesExtToken,UserGUID,SesSts) " +
            "USESSIONUSEROTPCODE(RepId,SesAppId,SesAutTypeName,UserGUID,SesSts,SesOTP,SesDate) USESTOKEN(SesToken) USESUSERAPPPARENT(UserGUID,SesAppId,SesExtToken)", Indexes("Session"));
         Assert.Equal("PRIMARY(EveSusId) UEVENTSUSCRIPTION(RepId,EveSusEntity,EveSusStatus,EveSusDsc)", Indexes("EventSuscription"));
      }

      [Theory]
      [InlineData("ALTER TABLE \"User\" ADD UserEnableTwoFactorAuth NUMERIC(1)", "Column UserEnableTwoFactorAuth already exists in table User")]
      [InlineData("CREATE TABLE SysConnectionConfig (x NUMERIC(1))", "Table SysConnectionConfig already exists")]
      [InlineData("CREATE VIEW SysConnectionConfig AS SELECT 1 AS x FROM DUAL", "Table SysConnectionConfig already exists")]
      public void RefusesADatabaseThatHasANewColumnOrTable( string setup, string error )
      {
         // Each setup adds something the upgrade would create, so a check fails first. The
         // unchanged Repository shows that no block ran.
         Reset(setup);
         Assert.Equal(error + "\nReorganization not done\n", Reorganize("", out int exitCode));
         Assert.NotEqual(0, exitCode);
         Assert.Equal(RepositoryBefore, Columns("Repository"));
      }

      [Fact]
      public void CountOnlyChangesNothing( )
      {
         Reset();
         Assert.Equal(Counts + "Reorganization completed\n", Reorganize("-recordcount", out int exitCode));
         Assert.Equal(0, exitCode);
         // Unchanged columns show that no block ran.
         Assert.Equal(RepositoryBefore, Columns("Repository"));
      }

      // Without the checks, a table already named SysConnectionConfig is dropped and created again.
      [Fact]
      public void NoCheckSkipsTheCatalogLookups( )
      {
         Reset("CREATE TABLE SysConnectionConfig (x NUMERIC(1))");
         Assert.Equal(Counts + Blocks + "Reorganization completed\n", Reorganize("-nocheck", out int exitCode));
         Assert.Equal(0, exitCode);
         // Only the new table's columns remain, with no trace of the x column set up above.
         Assert.Equal(SysConnectionConfig, Columns("SysConnectionConfig"));
      }

      [Fact]
      public void ResumeSkipsTheCounts( )
      {
         Reset();
         // Output starts straight at the blocks, with no count lines.
         Assert.Equal(Blocks + "Reorganization completed\n", Reorganize("-resume", out int exitCode));
         Assert.Equal(0, exitCode);
         Assert.Equal(SysConnectionConfig, Columns("SysConnectionConfig"));
      }

      // The blocks before the failing one stay done; the ones after it do not run.
      [Fact]
      public void AFailingBlockEndsTheRun( )
      {
         Reset("ALTER TABLE \"User\" ADD UserOTPNumberLocked NUMERIC(3)");
         // The User block fails on the column that the setup added, and the server's error text
         // follows the failure line.
         Assert.EndsWith("Updating table User\nReorganization failed\nDuplicate column name 'UserOTPNumberLocked'\n", Reorganize("-nocheck", out int exitCode));
         Assert.NotEqual(0, exitCode);
         // Repository comes before User, so its widening is in place.
         Assert.Equal(RepositoryBefore.Replace("(4,0)", "(8,0)"), Columns("Repository"));
         // SysConnectionConfig comes after User in the block order, so it was never created and
         // Columns gives null.
         Assert.Null(Columns("SysConnectionConfig"));
      }

      [Fact]
      public void AnIndexNameAlreadyTakenIsCreatedAgain( )
      {
         // USESTOKEN already exists on SesDate; after the run it covers SesToken.
         Reset("CREATE INDEX USESTOKEN ON \"Session\" (SesDate)");
         Reorganize("", out int exitCode);
         Assert.Equal(0, exitCode);
         Assert.Contains(" USESTOKEN(SesToken) ", Indexes("Session"));
      }
   }
}
