/*
 * Rewrites the permission name kept on user permission rows wherever it differs from the
 * permission's current name. Each write passes the new name together with the row's repository,
 * user GUID, application, permission GUID and token. execute creates the buffers and the provider
 * in initialize before executePrivate reads cursor 0. executePrivate then issues cursor 1 for each
 * stale row, closes the cursor and commits.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Data;
using GeneXus.Data.NTier;
namespace Jalnora.Security.API {
   /// <summary>
   /// Copies each permission's current name onto the user rows that keep a copy of it.
   /// </summary>
   public class userappprmloadredundancy : GXProcedure
   {
      protected IDataStoreProvider pr_default ;
      protected string[] USERAPPPRM2_AAppPrmName ;
      protected string[] USERAPPPRM2_AAppPermissionName ;
      protected string[] USERAPPPRM2_AAppPrmGUID ;
      protected long[] USERAPPPRM2_AAppId ;
      protected string[] USERAPPPRM2_AUserGUID ;
      protected int[] USERAPPPRM2_ARepId ;
      protected string[] USERAPPPRM2_AUserAppPrmToken ;

      public userappprmloadredundancy( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores(context);
         IsMain = true ;
         context.SetDefaultTheme("Modern");
      }

      public userappprmloadredundancy( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( )
      {
         initialize();
         executePrivate();
      }

      void executePrivate( )
      {
         /* Using cursor USERAPPPRM2 */
         pr_default.execute(0);
         // Stops at status 101, the end of the rows. The string test inside compares by value and
         // case, so a copy that differs only in letter case is rewritten too.
         while ( (pr_default.getStatus(0) != 101) )
         {
            // Only a copy that differs from the permission's name is written.
            if ( USERAPPPRM2_AAppPrmName[0] != USERAPPPRM2_AAppPermissionName[0] )
            {
               /* Using cursor USERAPPPRM3 */
               pr_default.execute(1, new Object[] {USERAPPPRM2_AAppPermissionName[0], USERAPPPRM2_ARepId[0], USERAPPPRM2_AUserGUID[0], USERAPPPRM2_AAppId[0], USERAPPPRM2_AAppPrmGUID[0], USERAPPPRM2_AUserAppPrmToken[0]});
            }
            pr_default.readNext(0);
         }
         pr_default.close(0);
         // Commits only after every row is handled; an exception from a write skips it.
         cleanup();
      }

      public override void cleanup( )
      {
         context.CommitDataStores("userappprmloadredundancy", pr_default);
      }

      public override void initialize( )
      {
         USERAPPPRM2_AAppPrmName = new string[] {""} ;
         USERAPPPRM2_AAppPermissionName = new string[] {""} ;
         USERAPPPRM2_AAppPrmGUID = new string[] {""} ;
         USERAPPPRM2_AAppId = new long[1] ;
         USERAPPPRM2_AUserGUID = new string[] {""} ;
         USERAPPPRM2_ARepId = new int[1] ;
         USERAPPPRM2_AUserAppPrmToken = new string[] {""} ;
         // Binds cursor 0's columns to these buffers by position; cursor 1 reads nothing back, so
         // its list is empty.
         pr_default = new DataStoreProvider(context, new userappprmloadredundancy__default(),
            new Object[][] {
                new Object[] {
               USERAPPPRM2_AAppPrmName, USERAPPPRM2_AAppPermissionName, USERAPPPRM2_AAppPrmGUID, USERAPPPRM2_AAppId, USERAPPPRM2_AUserGUID, USERAPPPRM2_ARepId, USERAPPPRM2_AUserAppPrmToken
               }
               , new Object[] {
               }
            }
         );
      }
   }
}
