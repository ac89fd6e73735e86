/*
 * Defines the two database commands behind a pass that reads role-application permission rows
 * alongside their matching application permission, then rewrites the role row's permission name.
 * Cursor 0 selects and row-locks the joined rows. Cursor 1 updates one RoleAppPrm row by its full
 * key. getResults copies each fetched row of cursor 0 into caller-supplied buffers.
 */
using System;
using GeneXus.Data;
using GeneXus.Data.ADO;

namespace Jalnora.Security.API {
  public class roleappprmloadredundancy__default: GeneXus.Data.NTier.DataStoreHelperBase, GeneXus.Data.NTier.IDataStoreHelper
  {
    public GeneXus.Data.NTier.ADO.CursorDef[] getCursors( )
    {
      // The cursor array is static and built on first use, so every instance returns the same
      // definitions.
      cursorDefinitions();
      return def;
    }

    private static GeneXus.Data.NTier.ADO.CursorDef[] def;
    private void cursorDefinitions()
    {
      if ( def == null )
      {
         Object[] prmROLEAPPPRM2 = new Object[] {};
         // Array position is the cursor number used by getResults: the SELECT is 0 and the UPDATE
         // is 1. The SELECT returns all five key columns that the UPDATE's WHERE clause binds.
         def= new GeneXus.Data.NTier.ADO.CursorDef[] {
             new GeneXus.Data.NTier.ADO.CursorDef("ROLEAPPPRM2", "SELECT T1.AppPrmName, T2.AppPrmName, T1.AppPrmGUID, T1.AppId, T1.RoleId, T1.RepId, T1.RoleAppPrmToken FROM (RoleAppPrm T1 INNER JOIN AppPermission T2 ON T2.RepId = T1.RepId AND T2.AppId = T1.AppId AND T2.AppPrmGUID = T1.AppPrmGUID) ORDER BY T1.RepId, T1.RoleId, T1.AppId, T1.AppPrmGUID, T1.RoleAppPrmToken  FOR UPDATE OF T1.AppPrmName NOWAIT", true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmROLEAPPPRM2,1, GxCacheFrequency.OFF ,true,false )
             ,new GeneXus.Data.NTier.ADO.CursorDef("ROLEAPPPRM3", "UPDATE RoleAppPrm SET AppPrmName=:AppPrmName  WHERE RepId = :RepId AND RoleId = :RoleId AND AppId = :AppId AND AppPrmGUID = :AppPrmGUID AND RoleAppPrmToken = :RoleAppPrmToken", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,new Object[]{
               new ParDef("AppPrmName",GXType.VarChar,254,0){ChkEmpty=true}
               ,new ParDef("RepId",GXType.Int32,9,0)
               ,new ParDef("RoleId",GXType.Number,12,0)
               ,new ParDef("AppId",GXType.Number,12,0)
               ,new ParDef("AppPrmGUID",GXType.VarChar,40,0){ChkEmpty=true}
               ,new ParDef("RoleAppPrmToken",GXType.VarChar,254,0){ChkEmpty=true}
               })
             }
         ;
      }
   }

    public void getResults( int cursor ,
                            GeneXus.Data.NTier.IFieldGetter rslt ,
                            Object[] buf )
    {
      switch ( cursor )
      {
            // Each buf slot is a one-element array filled in place. buf[0] receives the RoleAppPrm
            // name and buf[1] the AppPermission name. The string lengths 254 and 40 match the
            // UPDATE parameter sizes.
            case 0 :
               ((string[]) buf[0])[0] = rslt.getString(1, 254);
               ((string[]) buf[1])[0] = rslt.getString(2, 254);
               ((string[]) buf[2])[0] = rslt.getString(3, 40);
               ((long[]) buf[3])[0] = rslt.getLong(4);
               ((long[]) buf[4])[0] = rslt.getLong(5);
               ((int[]) buf[5])[0] = rslt.getInt(6);
               ((string[]) buf[6])[0] = rslt.getString(7, 254);
               // Only cursor 0 yields rows, so any other cursor number leaves the buffers
               // unchanged.
               return;
      }
    }

  }

}
