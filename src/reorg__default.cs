/*
 * Describes the nine cursors of the reorganization helper and decodes their rows. Cursors 0 to 5
 * count the rows of six tables, and cursors 6, 7 and 8 look up a table, a view and a column in the
 * catalog by name and owner. getCursors hands the data-store provider the array that
 * cursorDefinitions builds once, and after each fetch the provider calls getResults to copy the
 * current row into the caller's buffers. A cursor's position in that array is its number
 * everywhere, so the cases of getResults must follow the array's order.
 */
using System;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
namespace Jalnora.Security.API {
/// <summary>
/// Cursor definitions for reorg: the six row counts, then the catalog lookups of a table, a view
/// and a column by name in a schema.
/// </summary>
public class reorg__default : DataStoreHelperBase, IDataStoreHelper
{
   public CursorDef[] getCursors( )
   {
      // Builds the array on the first call; without this the first caller would receive null.
      cursorDefinitions();
      return def;
   }

   /// <summary>
   /// Static, so every instance shares one array; a statement's index here is the cursor number
   /// passed to execute and getResults.
   /// </summary>
   private static CursorDef[] def;
   private void cursorDefinitions( )
   {
      if ( def == null )
      {
         Object[] prmP00012;
         // No bind values: all six count cursors share this empty list.
         prmP00012 = new Object[] {
         } ;
         Object[] prmP00078;
         // Shared by the table and view lookups, which bind the same two names in the same order.
         prmP00078 = new Object[] {
         new ParDef("sTableName",GXType.VarChar,255,0) ,
         new ParDef("sMySchemaName",GXType.VarChar,255,0)
         } ;
         Object[] prmP000910;
         // The column lookup binds the same two names, then the column name as a third value.
         prmP000910 = new Object[] {
         new ParDef("sTableName",GXType.VarChar,255,0) ,
         new ParDef("sMySchemaName",GXType.VarChar,255,0) ,
         new ParDef("sMyColumnName",GXType.VarChar,255,0)
         } ;
         // Unquoted names are kept in upper case by the catalog, so names compare in upper case.
         def= new CursorDef[] {
             new CursorDef("P00012", "SELECT COUNT(*) FROM Repository ", false, GxErrorMask.GX_NOMASK, false, this,prmP00012,1, GxCacheFrequency.OFF ,false,true )
             ,new CursorDef("P00023", "SELECT COUNT(*) FROM \"Session\" ", false, GxErrorMask.GX_NOMASK, false, this,prmP00012,1, GxCacheFrequency.OFF ,false,true )
             ,new CursorDef("P00034", "SELECT COUNT(*) FROM SecurityPolicy ", false, GxErrorMask.GX_NOMASK, false, this,prmP00012,1, GxCacheFrequency.OFF ,false,true )
             ,new CursorDef("P00045", "SELECT COUNT(*) FROM SessionHistory ", false, GxErrorMask.GX_NOMASK, false, this,prmP00012,1, GxCacheFrequency.OFF ,false,true )
             ,new CursorDef("P00056", "SELECT COUNT(*) FROM \"User\" ", false, GxErrorMask.GX_NOMASK, false, this,prmP00012,1, GxCacheFrequency.OFF ,false,true )
             ,new CursorDef("P00067", "SELECT COUNT(*) FROM EventSuscription ", false, GxErrorMask.GX_NOMASK, false, this,prmP00012,1, GxCacheFrequency.OFF ,false,true )
             ,new CursorDef("P00078", "SELECT TABLE_NAME, OWNER FROM ALL_TABLES WHERE UPPER(TABLE_NAME) = UPPER(:sTableName) AND UPPER(OWNER) = UPPER(:sMySchemaName) ", false, GxErrorMask.GX_NOMASK, false, this,prmP00078,100, GxCacheFrequency.OFF ,false,false )
             ,new CursorDef("P00089", "SELECT VIEW_NAME, OWNER FROM ALL_VIEWS WHERE UPPER(VIEW_NAME) = UPPER(:sTableName) AND UPPER(OWNER) = UPPER(:sMySchemaName) ", false, GxErrorMask.GX_NOMASK, false, this,prmP00078,100, GxCacheFrequency.OFF ,false,false )
             ,new CursorDef("P000910", "SELECT TABLE_NAME, OWNER, COLUMN_NAME FROM ALL_TAB_COLUMNS WHERE UPPER(TABLE_NAME) = UPPER(:sTableName) AND UPPER(OWNER) = UPPER(:sMySchemaName) AND UPPER(COLUMN_NAME) = UPPER(:sMyColumnName) ", false, GxErrorMask.GX_NOMASK, false, this,prmP000910,100, GxCacheFrequency.OFF ,false,false )
         };
      }
   }

   /// <summary>
   /// Copies column n of the current row into buf[n-1][0]. Each buffer is a one-element array held
   /// by the caller, so the value reaches the caller's field. A cursor number outside 0 to 8 leaves
   /// the buffers untouched.
   /// </summary>
   public  void getResults( int cursor ,
                            IFieldGetter rslt ,
                            Object [] buf )
   {
      switch ( cursor )
      {
            case 0 :
            case 1 :
            case 2 :
            case 3 :
            case 4 :
            case 5 :
                  ((int[]) buf[0])[0] = rslt.getInt(1);
                  break;
            // The table and view lookups return a name and an owner: a row for table ORDERS owned
            // by GAM sets buf[0][0] to "ORDERS" and buf[1][0] to "GAM".
            case 6 :
            case 7 :
                  ((string[]) buf[0])[0] = rslt.getString(1, 255);
                  ((string[]) buf[1])[0] = rslt.getString(2, 255);
                  break;
            case 8 :
                  ((string[]) buf[0])[0] = rslt.getString(1, 255);
                  ((string[]) buf[1])[0] = rslt.getString(2, 255);
                  ((string[]) buf[2])[0] = rslt.getString(3, 255);
                  break;
      }
   }

}
}
