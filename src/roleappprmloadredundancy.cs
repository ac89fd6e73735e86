/*
 * Rewrites the permission name kept on role permission rows wherever it differs from the
 * permission's current name. execute must run initialize first, because that creates the
 * one-element buffers and the provider bound to them. executePrivate then walks cursor 0, writes
 * through cursor 1, closes the cursor and commits in cleanup. Every fetch overwrites element 0 of
 * the buffers, so only the current row is ever visible.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Data;
using GeneXus.Data.NTier;
namespace Jalnora.Security.API {
   /// <summary>
   /// Copies each permission's current name onto the role rows that keep a copy of it.
   /// </summary>
   public class roleappprmloadredundancy : GXProcedure
   {
      protected IDataStoreProvider pr_default ;
      protected string[] ROLEAPPPRM2_AAppPrmName ;
      protected string[] ROLEAPPPRM2_AAppPermissionName ;
      protected string[] ROLEAPPPRM2_AAppPrmGUID ;
      protected long[] ROLEAPPPRM2_AAppId ;
      protected long[] ROLEAPPPRM2_ARoleId ;
      protected int[] ROLEAPPPRM2_ARepId ;
      protected string[] ROLEAPPPRM2_ARoleAppPrmToken ;

      public roleappprmloadredundancy( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores(context);
         IsMain = true ;
         context.SetDefaultTheme("Modern");
      }

      public roleappprmloadredundancy( IGxContext context )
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
         /* Using cursor ROLEAPPPRM2 */
         pr_default.execute(0);
         // Status 101 marks the end of the rows, so an empty result writes nothing. The string
         // comparison inside goes by value and case: a kept "read orders" against "Read orders" is
         // rewritten, while an equal pair costs no write.
         while ( (pr_default.getStatus(0) != 101) )
         {
            // Only a copy that differs from the permission's name is written.
            if ( ROLEAPPPRM2_AAppPrmName[0] != ROLEAPPPRM2_AAppPermissionName[0] )
            {
               /* Using cursor ROLEAPPPRM3 */
               pr_default.execute(1, new Object[] {ROLEAPPPRM2_AAppPermissionName[0], ROLEAPPPRM2_ARepId[0], ROLEAPPPRM2_ARoleId[0], ROLEAPPPRM2_AAppId[0], ROLEAPPPRM2_AAppPrmGUID[0], ROLEAPPPRM2_ARoleAppPrmToken[0]});
            }
            pr_default.readNext(0);
         }
         pr_default.close(0);
         // Reached only when the loop finishes; a failing write throws past it, and the run's
         // changes are not committed here.
         cleanup();
      }

      public override void cleanup( )
      {
         context.CommitDataStores("roleappprmloadredundancy", pr_default);
      }

      public override void initialize( )
      {
         ROLEAPPPRM2_AAppPrmName = new string[] {""} ;
         ROLEAPPPRM2_AAppPermissionName = new string[] {""} ;
         ROLEAPPPRM2_AAppPrmGUID = new string[] {""} ;
         ROLEAPPPRM2_AAppId = new long[1] ;
         ROLEAPPPRM2_ARoleId = new long[1] ;
         ROLEAPPPRM2_ARepId = new int[1] ;
         ROLEAPPPRM2_ARoleAppPrmToken = new string[] {""} ;
         // Holds cursor 0's buffers in the order its helper fills them. Cursor 1 only writes, so
         // its list is empty.
         pr_default = new DataStoreProvider(context, new roleappprmloadredundancy__default(),
            new Object[][] {
                new Object[] {
               ROLEAPPPRM2_AAppPrmName, ROLEAPPPRM2_AAppPermissionName, ROLEAPPPRM2_AAppPrmGUID, ROLEAPPPRM2_AAppId, ROLEAPPPRM2_ARoleId, ROLEAPPPRM2_ARepId, ROLEAPPPRM2_ARoleAppPrmToken
               }
               , new Object[] {
               }
            }
         );
      }
   }
}
