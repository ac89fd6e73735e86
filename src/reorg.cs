/*
 * Upgrades the schema of a security database in place. The Repository and SecurityPolicy timeout
 * columns become NUMERIC(8); new columns go into Session, SessionHistory and User; the
 * SysConnectionConfig table is created; and several Session and EventSuscription indexes are
 * rebuilt. Control runs from execute through initialize, which binds the result arrays to the
 * cursors of pr_default, then PreviousCheck, which refuses to go on if the DBMS version is too low
 * or any new column or table already exists. Next come TablesCount and SetPrecedence, and finally
 * ExecuteTablesReorganization, which registers the seven per-table methods as numbered blocks and
 * submits them. cleanup then commits the data stores.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
using GeneXus.Resources;
using GeneXus.Data.ADO;
using Jalnora.Security.API;
using GeneXus.Data;
using GeneXus.Reorg;
using GeneXus.Data.NTier;
namespace Jalnora.Security.API {
#pragma warning disable 162
	/// <summary>
	/// Numbered blocks tie each per-table method to its progress message: block n in
	/// ExecuteOnlyTablesReorganization matches message n in SetPrecedencetables.
	/// </summary>
	public class reorg : GXReorganization{
		/// <summary>
		/// Checked by ExecuteReorganization, which does nothing unless this is zero.
		/// </summary>
		protected short ErrCode;
		/// <summary>
		/// The six counts below are each filled from element [0] of their cursor's result array in
		/// TablesCount and are then passed to PrintRecordCount.
		/// </summary>
		protected int RepositoryCount ;
		protected int SessionCount ;
		protected int SecurityPolicyCount ;
		protected int SessionHistoryCount ;
		protected int UserCount ;
		protected int EventSuscriptionCount ;
		protected string scmdbuf ;
		protected string sSchemaVar ;
		protected string sTableName ;
		protected string sMySchemaName ;
		protected string sMyColumnName ;
		protected bool ntablename ;
		protected bool nschemaname ;
		protected bool ncolumnname ;
		protected string tablename ;
		protected string schemaname ;
		protected string columnname ;
		protected IGxDataStore dsGAM;
		protected IGxDataStore dsDefault;
		/// <summary>
		/// Shared by every DDL step: each step builds a new command into this field, executes it
		/// and drops it before the next statement reuses the field.
		/// </summary>
		protected GxCommand RGZ;
		/// <summary>
		/// Cursor provider built in initialize; cursors 0–5 count rows, 6 and 7 look up tables, and
		/// 8 looks up columns.
		/// </summary>
		protected IDataStoreProvider pr_default ;
		/// <summary>
		/// One-element buffer that cursor 0 writes its count into; P00023 through P00067 play the
		/// same role for cursors 1 to 5.
		/// </summary>
		protected int[] P00012_ARepositoryCount ;
		protected int[] P00023_ASessionCount ;
		protected int[] P00034_ASecurityPolicyCount ;
		protected int[] P00045_ASessionHistoryCount ;
		protected int[] P00056_AUserCount ;
		protected int[] P00067_AEventSuscriptionCount ;
		/// <summary>
		/// Row buffers for cursor 6, overwritten on each read in tableexist.
		/// </summary>
		protected string[] P00078_Atablename ;
		protected bool[] P00078_ntablename ;
		protected string[] P00078_Aschemaname ;
		protected bool[] P00078_nschemaname ;
		/// <summary>
		/// Row buffers for cursor 7, the second lookup tableexist runs with the same arguments.
		/// </summary>
		protected string[] P00089_Atablename ;
		protected bool[] P00089_ntablename ;
		protected string[] P00089_Aschemaname ;
		protected bool[] P00089_nschemaname ;
		/// <summary>
		/// Row buffers for cursor 8, read by ColumnExist.
		/// </summary>
		protected string[] P000910_Atablename ;
		protected bool[] P000910_ntablename ;
		protected string[] P000910_Aschemaname ;
		protected bool[] P000910_nschemaname ;
		protected string[] P000910_Acolumnname ;
		protected bool[] P000910_ncolumnname ;

		/// <summary>
		/// Standalone entry: creates its own context, loads the data stores into it before fetching
		/// "GAM" and "Default", and marks itself as the main program.
		/// </summary>
		public reorg( )
		{
			context = new GxContext( ) ;
			DataStoreUtil.LoadDataStores(context);
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Default");
			IsMain = true ;
			context.SetDefaultTheme("Modern");
		}

		/// <summary>
		/// Runs inside a caller's context; LoadDataStores is not called here, so the caller's
		/// context must already provide the "GAM" and "Default" stores.
		/// </summary>
		public reorg( IGxContext context )
		{
			this.context = context;
			IsMain = false ;
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Default");
		}

		public void release( )
		{
		}

		/// <summary>
		/// initialize has to run first, because it creates pr_default, which PreviousCheck and
		/// every cursor call depend on.
		/// </summary>
		public void execute()
		{
			initialize();
			executePrivate();
		}

		/// <summary>
		/// cleanup runs whether or not the reorganization ran, so a failed PreviousCheck still
		/// commits and closes cursors.
		/// </summary>
		void executePrivate()
		{
            /* Execute user subroutine: PreviousCheck */
            if ( PreviousCheck() )
            {
               ExecuteReorganization();
            }
            cleanup();
      }

      private void FirstActions( )
      {
      }

      /// <summary>
      /// Widens four Repository columns to NUMERIC(8), one ALTER statement per column, each with
      /// its own command.
      /// </summary>
      public void ReorganizeRepository( )
      {
         string ASchemaVar = "";
         // MODIFY changes the type of an existing column in place; the same pattern repeats for
         // the next three columns.
         ASchemaVar = " ALTER TABLE Repository MODIFY RepUserSessionCacheTimeout NUMERIC(8)  ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
         ASchemaVar = " ALTER TABLE Repository MODIFY RepUserTimeToUnblock NUMERIC(8)  ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
         ASchemaVar = " ALTER TABLE Repository MODIFY RepUserRecPwdKeyTimeOut NUMERIC(8)  ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
         ASchemaVar = " ALTER TABLE Repository MODIFY RepUserActTimeOut NUMERIC(8)  ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
      }

      /// <summary>
      /// Adds the new Session columns, drops two old indexes, then creates eight indexes. Each
      /// index creation uses a retry: if CREATE throws, an index with the same name is dropped and
      /// CREATE runs again outside any try, so a second failure leaves this method with the
      /// exception.
      /// </summary>
      public void ReorganizeSession( )
      {
         string ASchemaVar = "";
         // All four columns are added in one statement; PreviousCheck has already rejected a
         // database where any of them exists.
         ASchemaVar = " ALTER TABLE \"Session\" ADD (SesEndedByOtherLogin NUMERIC(1) , SesOTPExpire DATE , SesOTP NVARCHAR2(250) , SesIdToken NVARCHAR2(2000) ) ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
         // These drops use ErrorMask 36 rather than the 33 used for CREATE and ALTER.
         ASchemaVar = " DROP INDEX ISESSION1 ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 36;
         RGZ.ExecuteStmt();
         RGZ.Drop();
         ASchemaVar = " DROP INDEX ISESSION ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 36;
         RGZ.ExecuteStmt();
         RGZ.Drop();
         // If an index named ISESOPESYS already exists, the CREATE throws and the catch drops and
         // recreates it with this definition.
         try
         {
            ASchemaVar = " CREATE INDEX ISESOPESYS ON \"Session\" (OpeSysId ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            // Catch path: removes whatever object holds the name, then recreates it. An exception
            // from this second CREATE is not caught.
            ASchemaVar = " DROP INDEX ISESOPESYS ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 36;
            RGZ.ExecuteStmt();
            RGZ.Drop();
            ASchemaVar = " CREATE INDEX ISESOPESYS ON \"Session\" (OpeSysId ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         try
         {
            ASchemaVar = " CREATE INDEX ISESUSER ON \"Session\" (UserGUID ,RepId ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            ASchemaVar = " DROP INDEX ISESUSER ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 36;
            RGZ.ExecuteStmt();
            RGZ.Drop();
            ASchemaVar = " CREATE INDEX ISESUSER ON \"Session\" (UserGUID ,RepId ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         try
         {
            ASchemaVar = " CREATE INDEX USESTOKEN ON \"Session\" (SesToken ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            ASchemaVar = " DROP INDEX USESTOKEN ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 36;
            RGZ.ExecuteStmt();
            RGZ.Drop();
            ASchemaVar = " CREATE INDEX USESTOKEN ON \"Session\" (SesToken ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         try
         {
            ASchemaVar = " CREATE INDEX USESREPPARENTTOKENUSERSTS ON \"Session\" (RepId ,SesExtToken ,UserGUID ,SesSts ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            ASchemaVar = " DROP INDEX USESREPPARENTTOKENUSERSTS ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 36;
            RGZ.ExecuteStmt();
            RGZ.Drop();
            ASchemaVar = " CREATE INDEX USESREPPARENTTOKENUSERSTS ON \"Session\" (RepId ,SesExtToken ,UserGUID ,SesSts ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         try
         {
            ASchemaVar = " CREATE INDEX USESREFRESHTOKEN ON \"Session\" (RepId ,SesType ,SesSts ,SesAppId ,SesRefreshToken ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            ASchemaVar = " DROP INDEX USESREFRESHTOKEN ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 36;
            RGZ.ExecuteStmt();
            RGZ.Drop();
            ASchemaVar = " CREATE INDEX USESREFRESHTOKEN ON \"Session\" (RepId ,SesType ,SesSts ,SesAppId ,SesRefreshToken ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         try
         {
            ASchemaVar = " CREATE INDEX USESUSERAPPPARENT ON \"Session\" (UserGUID ,SesAppId ,SesExtToken ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            ASchemaVar = " DROP INDEX USESUSERAPPPARENT ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 36;
            RGZ.ExecuteStmt();
            RGZ.Drop();
            ASchemaVar = " CREATE INDEX USESUSERAPPPARENT ON \"Session\" (UserGUID ,SesAppId ,SesExtToken ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         try
         {
            ASchemaVar = " CREATE INDEX USESPARENTTOKENUSERSTS ON \"Session\" (SesExtToken ,UserGUID ,SesSts ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            ASchemaVar = " DROP INDEX USESPARENTTOKENUSERSTS ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 36;
            RGZ.ExecuteStmt();
            RGZ.Drop();
            ASchemaVar = " CREATE INDEX USESPARENTTOKENUSERSTS ON \"Session\" (SesExtToken ,UserGUID ,SesSts ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         try
         {
            // This index includes SesOTP, which exists only after the ADD at the top of this
            // method, so that ALTER must stay before this statement. The DESC on SesDate sorts
            // that key newest first.
            ASchemaVar = " CREATE INDEX USESSIONUSEROTPCODE ON \"Session\" (RepId ,SesAppId ,SesAutTypeName ,UserGUID ,SesSts ,SesOTP ,SesDate DESC) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            ASchemaVar = " DROP INDEX USESSIONUSEROTPCODE ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 36;
            RGZ.ExecuteStmt();
            RGZ.Drop();
            ASchemaVar = " CREATE INDEX USESSIONUSEROTPCODE ON \"Session\" (RepId ,SesAppId ,SesAutTypeName ,UserGUID ,SesSts ,SesOTP ,SesDate DESC) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
      }

      /// <summary>
      /// Widens three SecurityPolicy columns to NUMERIC(8) in the same way ReorganizeRepository
      /// does.
      /// </summary>
      public void ReorganizeSecurityPolicy( )
      {
         string ASchemaVar = "";
         ASchemaVar = " ALTER TABLE SecurityPolicy MODIFY SecPolFrecMinChangePwd NUMERIC(8)  ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
         ASchemaVar = " ALTER TABLE SecurityPolicy MODIFY SecPolOauthTokenExpire NUMERIC(8)  ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
         ASchemaVar = " ALTER TABLE SecurityPolicy MODIFY SecPolSesTimeOut NUMERIC(8)  ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
      }

      /// <summary>
      /// Adds two SessionHistory columns in one statement; both are among the names PreviousCheck
      /// tests for first.
      /// </summary>
      public void ReorganizeSessionHistory( )
      {
         string ASchemaVar = "";
         ASchemaVar = " ALTER TABLE SessionHistory ADD (SesHisEndedByOtherLogin NUMERIC(1) , SesHisIdToken NVARCHAR2(2000) ) ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
      }

      /// <summary>
      /// Adds eight User columns in one statement. They are exactly the eight User names
      /// PreviousCheck tests, so the check stops a run that would collide with an existing column.
      /// </summary>
      public void ReorganizeUser( )
      {
         string ASchemaVar = "";
         ASchemaVar = " ALTER TABLE \"User\" ADD (UserLastFailedLoginAttempt DATE , UserFailedLoginAttempts NUMERIC(3) , UserOTPFailedAttempts NUMERIC(3) , UserOTPLastDateRequestCode DATE , UserOTPDailyNumberCodes NUMERIC(4) , UserOTPLastLockedDate DATE , UserOTPNumberLocked NUMERIC(3) , UserEnableTwoFactorAuth NUMERIC(1) ) ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 33;
         RGZ.ExecuteStmt();
         RGZ.Drop();
      }

      /// <summary>
      /// Creates SysConnectionConfig with a three-column primary key. If the first CREATE throws,
      /// the name is cleared by trying DROP TABLE, then DROP VIEW, then DROP FUNCTION, each only if
      /// the one before threw. After that the CREATE is repeated without protection.
      /// </summary>
      public void CreateSysConnectionConfig( )
      {
         string ASchemaVar = "";
         try
         {
            ASchemaVar = " CREATE TABLE SysConnectionConfig (SysConnCfgKey NCHAR(40) NOT NULL , SysConnCfgRep NCHAR(40) NOT NULL , SysConnCfgName NVARCHAR2(120) NOT NULL , SysConnCfgUser NVARCHAR2(100) , SysConnCfgPwd NCHAR(254) NOT NULL , SysConnCfgJson NCLOB , ";
            // The statement is built in two parts; the leading space in the second part is not
            // needed, because the first part already ends with ", ".
            ASchemaVar += "PRIMARY KEY(SysConnCfgKey, SysConnCfgRep, SysConnCfgName))  ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            // The nested tries stop at the first DROP that succeeds; a failure of the last one,
            // DROP FUNCTION, is swallowed, and the method still goes on to the CREATE.
            try
            {
               ASchemaVar = " DROP TABLE SysConnectionConfig ";
               RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
               RGZ.ErrorMask = 33;
               RGZ.ExecuteStmt();
               RGZ.Drop();
            }
            catch ( Exception e2 )
            {
               try
               {
                  ASchemaVar = " DROP VIEW SysConnectionConfig CASCADE CONSTRAINTS ";
                  RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
                  RGZ.ErrorMask = 33;
                  RGZ.ExecuteStmt();
                  RGZ.Drop();
               }
               catch ( Exception e3 )
               {
                  try
                  {
                     ASchemaVar = " DROP FUNCTION SysConnectionConfig CASCADE CONSTRAINTS ";
                     RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
                     RGZ.ErrorMask = 36;
                     RGZ.ExecuteStmt();
                     RGZ.Drop();
                  }
                  catch ( Exception e4 )
                  {
                  }
               }
            }
            // Same definition as the first attempt; any exception here propagates to the caller.
            ASchemaVar = " CREATE TABLE SysConnectionConfig (SysConnCfgKey NCHAR(40) NOT NULL , SysConnCfgRep NCHAR(40) NOT NULL , SysConnCfgName NVARCHAR2(120) NOT NULL , SysConnCfgUser NVARCHAR2(100) , SysConnCfgPwd NCHAR(254) NOT NULL , SysConnCfgJson NCLOB , ";
            ASchemaVar += "PRIMARY KEY(SysConnCfgKey, SysConnCfgRep, SysConnCfgName))  ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
      }

      /// <summary>
      /// Rebuilds UEVENTSUSCRIPTION over four columns: an unconditional drop first, then a create
      /// with the same drop-and-retry fallback used for the Session indexes.
      /// </summary>
      public void ReorganizeEventSuscription( )
      {
         string ASchemaVar = "";
         // Dropped before creation so that an index with an older definition is replaced rather
         // than kept.
         ASchemaVar = " DROP INDEX UEVENTSUSCRIPTION ";
         RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
         RGZ.ErrorMask = 36;
         RGZ.ExecuteStmt();
         RGZ.Drop();
         try
         {
            ASchemaVar = " CREATE INDEX UEVENTSUSCRIPTION ON EventSuscription (RepId ,EveSusEntity ,EveSusStatus ,EveSusDsc ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
         catch ( Exception e )
         {
            ASchemaVar = " DROP INDEX UEVENTSUSCRIPTION ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 36;
            RGZ.ExecuteStmt();
            RGZ.Drop();
            ASchemaVar = " CREATE INDEX UEVENTSUSCRIPTION ON EventSuscription (RepId ,EveSusEntity ,EveSusStatus ,EveSusDsc ) ";
            RGZ = new GxCommand( dsDefault.Db, ASchemaVar, dsDefault, 0, true, false, null ) ;
            RGZ.ErrorMask = 33;
            RGZ.ExecuteStmt();
            RGZ.Drop();
         }
      }

      /// <summary>
      /// Prints row counts for the six tables being altered; it is skipped entirely in resume mode.
      /// </summary>
      private void TablesCount( )
      {
         // Cursor numbers match positions in the Object[][] passed in initialize, so cursor 2
         // writes into P00034_ASecurityPolicyCount[0].
         if ( ! IsResumeMode( ) )
         {
            /* Using cursor P00012 */
            pr_default.execute(0);
            // Each count cursor yields a single value, so only element [0] is read, and the cursor
            // is closed right after.
            RepositoryCount = P00012_ARepositoryCount[0];
            pr_default.close(0);
            PrintRecordCount("Repository", RepositoryCount);
            /* Using cursor P00023 */
            pr_default.execute(1);
            SessionCount = P00023_ASessionCount[0];
            pr_default.close(1);
            PrintRecordCount("Session", SessionCount);
            /* Using cursor P00034 */
            pr_default.execute(2);
            SecurityPolicyCount = P00034_ASecurityPolicyCount[0];
            pr_default.close(2);
            PrintRecordCount("SecurityPolicy", SecurityPolicyCount);
            /* Using cursor P00045 */
            pr_default.execute(3);
            SessionHistoryCount = P00045_ASessionHistoryCount[0];
            pr_default.close(3);
            PrintRecordCount("SessionHistory", SessionHistoryCount);
            /* Using cursor P00056 */
            pr_default.execute(4);
            UserCount = P00056_AUserCount[0];
            pr_default.close(4);
            PrintRecordCount("User", UserCount);
            /* Using cursor P00067 */
            pr_default.execute(5);
            EventSuscriptionCount = P00067_AEventSuscriptionCount[0];
            pr_default.close(5);
            PrintRecordCount("EventSuscription", EventSuscriptionCount);
         }
      }

      /// <summary>
      /// Returns false, after recording a message with SetCheckError, on the first failed
      /// condition; true means the reorganization may proceed.
      /// </summary>
      private bool PreviousCheck( )
      {
         if ( ! IsResumeMode( ) )
         {
            // The version check is skipped in resume mode. Example: a DBMS version of 8 gives 8 <
            // 9, so GXM_bad_DBMS_version is set with the argument "9" and the check fails.
            if ( GXUtil.DbmsVersion( context, "DEFAULT") < 9 )
            {
               GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_bad_DBMS_version", new   object[]  {"9"} ));
               return false ;
            }
         }
         // When MustRunCheck returns false, the existence checks below are skipped and the run
         // proceeds.
         if ( ! MustRunCheck( ) )
         {
            return true ;
         }
         // The server user id serves as the schema name for every lookup that follows.
         sSchemaVar = GXUtil.UserId( "Server", context, pr_default);
         // The fourteen column checks cover every column added by the ALTER ... ADD statements, in
         // table order: Session (4), SessionHistory (2) and User (8).
         if ( ColumnExist("Session", sSchemaVar, "SesEndedByOtherLogin") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"SesEndedByOtherLogin", "Session"} ));
            return false ;
         }
         if ( ColumnExist("Session", sSchemaVar, "SesOTPExpire") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"SesOTPExpire", "Session"} ));
            return false ;
         }
         if ( ColumnExist("Session", sSchemaVar, "SesOTP") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"SesOTP", "Session"} ));
            return false ;
         }
         if ( ColumnExist("Session", sSchemaVar, "SesIdToken") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"SesIdToken", "Session"} ));
            return false ;
         }
         if ( ColumnExist("SessionHistory", sSchemaVar, "SesHisEndedByOtherLogin") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"SesHisEndedByOtherLogin", "SessionHistory"} ));
            return false ;
         }
         if ( ColumnExist("SessionHistory", sSchemaVar, "SesHisIdToken") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"SesHisIdToken", "SessionHistory"} ));
            return false ;
         }
         if ( ColumnExist("User", sSchemaVar, "UserLastFailedLoginAttempt") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"UserLastFailedLoginAttempt", "User"} ));
            return false ;
         }
         if ( ColumnExist("User", sSchemaVar, "UserFailedLoginAttempts") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"UserFailedLoginAttempts", "User"} ));
            return false ;
         }
         if ( ColumnExist("User", sSchemaVar, "UserOTPFailedAttempts") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"UserOTPFailedAttempts", "User"} ));
            return false ;
         }
         if ( ColumnExist("User", sSchemaVar, "UserOTPLastDateRequestCode") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"UserOTPLastDateRequestCode", "User"} ));
            return false ;
         }
         if ( ColumnExist("User", sSchemaVar, "UserOTPDailyNumberCodes") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"UserOTPDailyNumberCodes", "User"} ));
            return false ;
         }
         if ( ColumnExist("User", sSchemaVar, "UserOTPLastLockedDate") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"UserOTPLastLockedDate", "User"} ));
            return false ;
         }
         if ( ColumnExist("User", sSchemaVar, "UserOTPNumberLocked") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"UserOTPNumberLocked", "User"} ));
            return false ;
         }
         if ( ColumnExist("User", sSchemaVar, "UserEnableTwoFactorAuth") )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"UserEnableTwoFactorAuth", "User"} ));
            return false ;
         }
         // SysConnectionConfig must not exist yet, because CreateSysConnectionConfig would
         // otherwise fall into its drop-and-recreate path.
         if ( tableexist("SysConnectionConfig", sSchemaVar) )
         {
            GXReorganization.SetCheckError( GXResourceManager.GetMessage("GXM_table_exist", new   object[]  {"SysConnectionConfig"} ));
            return false ;
         }
         // Reached only when no tested column or table was found.
         return true;
      }

      /// <summary>
      /// Runs cursors 6 and 7 with the same table and schema names and returns true if either
      /// yields at least one row. Both run every time; there is no early exit after the first hit.
      /// </summary>
      private bool tableexist( string sTableName ,
                              string sMySchemaName )
      {
         bool returnValue ;
         returnValue = false;
         /* Using cursor P00078 */
         pr_default.execute(6, new Object[] {sTableName, sMySchemaName});
         // The loop reads rows until the status of cursor 6 becomes 101; any row read sets the
         // result to true.
         while ( (pr_default.getStatus(6) != 101) )
         {
            tablename = P00078_Atablename[0];
            ntablename = P00078_ntablename[0];
            schemaname = P00078_Aschemaname[0];
            nschemaname = P00078_nschemaname[0];
            returnValue = true;
            pr_default.readNext(6);
         }
         pr_default.close(6);
         /* Using cursor P00089 */
         pr_default.execute(7, new Object[] {sTableName, sMySchemaName});
         while ( (pr_default.getStatus(7) != 101) )
         {
            tablename = P00089_Atablename[0];
            ntablename = P00089_ntablename[0];
            schemaname = P00089_Aschemaname[0];
            nschemaname = P00089_nschemaname[0];
            returnValue = true;
            pr_default.readNext(7);
         }
         pr_default.close(7);
         return returnValue ;
      }

      /// <summary>
      /// Returns true if cursor 8 yields any row for the table, schema and column triple; with no
      /// rows the result stays false.
      /// </summary>
      private bool ColumnExist( string sTableName ,
                               string sMySchemaName ,
                               string sMyColumnName )
      {
         bool returnValue ;
         returnValue = false;
         /* Using cursor P000910 */
         pr_default.execute(8, new Object[] {sTableName, sMySchemaName, sMyColumnName});
         // The loop stops when the status of cursor 8 becomes 101; only the existence of a row
         // matters to the result.
         while ( (pr_default.getStatus(8) != 101) )
         {
            tablename = P000910_Atablename[0];
            ntablename = P000910_ntablename[0];
            schemaname = P000910_Aschemaname[0];
            nschemaname = P000910_nschemaname[0];
            columnname = P000910_Acolumnname[0];
            ncolumnname = P000910_ncolumnname[0];
            returnValue = true;
            pr_default.readNext(8);
         }
         pr_default.close(8);
         return returnValue ;
      }

      /// <summary>
      /// Registers blocks 1–7 by method name. The strings must match the public method names above,
      /// because the compiler does not check them, and the numbers must match the SetMsg ids in
      /// SetPrecedencetables.
      /// </summary>
      private void ExecuteOnlyTablesReorganization( )
      {
         /* Reorganize tables */
         ReorgExecute.RegisterBlockForSubmit( 1 , "ReorganizeRepository" ); // Repository
         ReorgExecute.RegisterBlockForSubmit( 2 , "ReorganizeSession" ); // Session
         ReorgExecute.RegisterBlockForSubmit( 3 , "ReorganizeSecurityPolicy" ); // SecurityPolicy
         ReorgExecute.RegisterBlockForSubmit( 4 , "ReorganizeSessionHistory" ); // SessionHistory
         ReorgExecute.RegisterBlockForSubmit( 5 , "ReorganizeUser" ); // User
         ReorgExecute.RegisterBlockForSubmit( 6 , "CreateSysConnectionConfig" ); // SysConnectionConfig
         ReorgExecute.RegisterBlockForSubmit( 7 , "ReorganizeEventSuscription" ); // EventSuscription
      }

      private void ExecuteOnlyRisReorganization( )
      {
      }

      /// <summary>
      /// Every block is registered before SubmitAll is called; submitting first would leave nothing
      /// to run.
      /// </summary>
      private void ExecuteTablesReorganization( )
      {
         ExecuteOnlyTablesReorganization( ) ;
         ExecuteOnlyRisReorganization( ) ;
         ReorgExecute.SubmitAll();
      }

      private void SetPrecedence( )
      {
         SetPrecedencetables( ) ;
         SetPrecedenceris( ) ;
      }

      /// <summary>
      /// Sets the progress message for each block id. Ids 1–5 and 7 use GXM_fileupdate because
      /// those tables are altered; id 6 uses GXM_filecrea because SysConnectionConfig is created.
      /// </summary>
      private void SetPrecedencetables( )
      {
         GXReorganization.SetMsg(1, GXResourceManager.GetMessage("GXM_fileupdate", new   object[]  {"Repository", ""} ) );
         GXReorganization.SetMsg(2, GXResourceManager.GetMessage("GXM_fileupdate", new   object[]  {"Session", ""} ) );
         GXReorganization.SetMsg(3, GXResourceManager.GetMessage("GXM_fileupdate", new   object[]  {"SecurityPolicy", ""} ) );
         GXReorganization.SetMsg(4, GXResourceManager.GetMessage("GXM_fileupdate", new   object[]  {"SessionHistory", ""} ) );
         GXReorganization.SetMsg(5, GXResourceManager.GetMessage("GXM_fileupdate", new   object[]  {"User", ""} ) );
         GXReorganization.SetMsg(6, GXResourceManager.GetMessage("GXM_filecrea", new   object[]  {"SysConnectionConfig", ""} ) );
         GXReorganization.SetMsg(7, GXResourceManager.GetMessage("GXM_fileupdate", new   object[]  {"EventSuscription", ""} ) );
      }

      private void SetPrecedenceris( )
      {
      }

      /// <summary>
      /// Does nothing unless ErrCode is zero; it counts rows first and stops there if
      /// PrintOnlyRecordCount returns true.
      /// </summary>
      private void ExecuteReorganization( )
      {
         if ( ErrCode == 0 )
         {
            TablesCount( ) ;
            // The order below matters: messages are set by SetPrecedence before the blocks they
            // describe are submitted.
            if ( ! PrintOnlyRecordCount( ) )
            {
               FirstActions( ) ;
               SetPrecedence( ) ;
               ExecuteTablesReorganization( ) ;
            }
         }
      }

      /// <summary>
      /// Public wrapper that lets outside callers run the same commit and cursor close as
      /// executePrivate.
      /// </summary>
      public void UtilsCleanup( )
      {
         cleanup();
      }

      /// <summary>
      /// Commits the data stores through the context using pr_default, then closes cursors;
      /// CloseOpenCursors has an empty body.
      /// </summary>
      public override void cleanup( )
      {
         context.CommitDataStores("", pr_default);
         CloseOpenCursors();
      }

      protected void CloseOpenCursors( )
      {
      }

      /// <summary>
      /// Resets all state and builds pr_default. The arrays must be allocated before the provider
      /// is constructed, because the provider receives these exact array instances as its result
      /// buffers.
      /// </summary>
      public override void initialize( )
      {
         scmdbuf = "";
         // One element each, since every count cursor writes only element [0].
         P00012_ARepositoryCount = new int [1] ;
         P00023_ASessionCount = new int [1] ;
         P00034_ASecurityPolicyCount = new int [1] ;
         P00045_ASessionHistoryCount = new int [1] ;
         P00056_AUserCount = new int [1] ;
         P00067_AEventSuscriptionCount = new int [1] ;
         sSchemaVar = "";
         sTableName = "";
         sMySchemaName = "";
         tablename = "";
         ntablename = false;
         schemaname = "";
         nschemaname = false;
         // Starting rows are filled with empty strings and false flags, so reads before any fetch
         // find empty values rather than null.
         P00078_Atablename = new string [] {""} ;
         P00078_ntablename = new bool[] {false} ;
         P00078_Aschemaname = new string [] {""} ;
         P00078_nschemaname = new bool[] {false} ;
         P00089_Atablename = new string [] {""} ;
         P00089_ntablename = new bool[] {false} ;
         P00089_Aschemaname = new string [] {""} ;
         P00089_nschemaname = new bool[] {false} ;
         sMyColumnName = "";
         columnname = "";
         ncolumnname = false;
         P000910_Atablename = new string [] {""} ;
         P000910_ntablename = new bool[] {false} ;
         P000910_Aschemaname = new string [] {""} ;
         P000910_nschemaname = new bool[] {false} ;
         P000910_Acolumnname = new string [] {""} ;
         P000910_ncolumnname = new bool[] {false} ;
         // Entry i of this Object[][] holds the buffers for cursor i: entries 0–5 hold the count
         // arrays, 6 and 7 the table and schema names, and 8 adds the column name. Reordering
         // entries would send results to the wrong fields.
         pr_default = new DataStoreProvider(context, new reorg__default(),
            new Object[][] {
                new Object[] {
               P00012_ARepositoryCount
               }
               , new Object[] {
               P00023_ASessionCount
               }
               , new Object[] {
               P00034_ASecurityPolicyCount
               }
               , new Object[] {
               P00045_ASessionHistoryCount
               }
               , new Object[] {
               P00056_AUserCount
               }
               , new Object[] {
               P00067_AEventSuscriptionCount
               }
               , new Object[] {
               P00078_Atablename, P00078_Aschemaname
               }
               , new Object[] {
               P00089_Atablename, P00089_Aschemaname
               }
               , new Object[] {
               P000910_Atablename, P000910_Aschemaname, P000910_Acolumnname
               }
            }
         );
      }
   }

}
