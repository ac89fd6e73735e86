/*
 * Defines the SQL cursors that refresh the AppPrmName copy in UserAppPrm. Cursor 0 reads each
 * UserAppPrm row joined to its AppPermission and locks the selected rows. Cursor 1 updates one
 * row's name by its full key. The definitions are built once into a static array that every
 * instance shares. getResults copies cursor 0's columns into buffers, and the base class binds
 * parameters.
 */
using System;
using System.Runtime.CompilerServices;
using Jalnora.Security.API;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
namespace Jalnora.Security.API {
public class userappprmloadredundancy__default : DataStoreHelperBase, IDataStoreHelper
{
   public CursorDef[] getCursors( )
   {
      cursorDefinitions();
      return def;
   }

   private static CursorDef[] def;
   private void cursorDefinitions( )
   {
      // Fills the array on first use; later calls reuse it.
      if ( def == null )
      {
         // Cursor 0 takes no parameters.
         Object[] prmUSERAPPPRM2;
         prmUSERAPPPRM2 = new Object[] {
         } ;
         Object[] prmUSERAPPPRM3;
         // Order matches the UPDATE placeholders: the new name first, then the five key columns.
         prmUSERAPPPRM3 = new Object[] {
         new ParDef("AppPrmName",GXType.VarChar,254,0){ChkEmpty=true} ,
         new ParDef("RepId",GXType.Int32,9,0) ,
         new ParDef("UserGUID",GXType.VarChar,40,0){ChkEmpty=true} ,
         new ParDef("AppId",GXType.Number,12,0) ,
         new ParDef("AppPrmGUID",GXType.VarChar,40,0){ChkEmpty=true} ,
         new ParDef("UserAppPrmToken",GXType.VarChar,254,0){ChkEmpty=true}
         } ;
         // NOWAIT makes the row lock fail at once instead of waiting when another session holds
         // the rows.
         def= new CursorDef[] {
             new CursorDef("USERAPPPRM2", "SELECT T1.AppPrmName, T2.AppPrmName, T1.AppPrmGUID, T1.AppId, T1.UserGUID, T1.RepId, T1.UserAppPrmToken FROM (UserAppPrm T1 INNER JOIN AppPermission T2 ON T2.RepId = T1.RepId AND T2.AppId = T1.AppId AND T2.AppPrmGUID = T1.AppPrmGUID) ORDER BY T1.RepId, T1.UserGUID, T1.AppId, T1.AppPrmGUID, T1.UserAppPrmToken  FOR UPDATE OF T1.AppPrmName NOWAIT", true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmUSERAPPPRM2,1, GxCacheFrequency.OFF ,true,false )
             ,new CursorDef("USERAPPPRM3", "UPDATE UserAppPrm SET AppPrmName=:AppPrmName  WHERE RepId = :RepId AND UserGUID = :UserGUID AND AppId = :AppId AND AppPrmGUID = :AppPrmGUID AND UserAppPrmToken = :UserAppPrmToken", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmUSERAPPPRM3)
         };
      }
   }

   public  void getResults( int cursor ,
                            IFieldGetter rslt ,
                            Object [] buf )
   {
      switch ( cursor )
      {
            // buf[0] gets the stored UserAppPrm name and buf[1] the AppPermission name, so the two
            // can be compared. The other key columns follow in SELECT order, with AppId read as
            // long and RepId as int.
            case 0 :
                  ((string[]) buf[0])[0] = rslt.getString(1, 254);
                  ((string[]) buf[1])[0] = rslt.getString(2, 254);
                  ((string[]) buf[2])[0] = rslt.getString(3, 40);
                  ((long[]) buf[3])[0] = rslt.getLong(4);
                  ((string[]) buf[4])[0] = rslt.getString(5, 40);
                  ((int[]) buf[5])[0] = rslt.getInt(6);
                  ((string[]) buf[6])[0] = rslt.getString(7, 254);
                  break;
      }
   }

   void IDataStoreHelper.setParameters( int cursor ,
                                        IFieldSetter rslt ,
                                        Object [] parms )
   {
      base.setParameters( cursor, rslt, parms);
   }

}
}
