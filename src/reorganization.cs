/*
 * Runs a database reorganization as a program entry point: it uses a default configuration file
 * name when none is set, runs reorg, reports success or failure through GXReorganization and
 * returns the collected log.
 */
using System;
using GeneXus.Configuration;
using GeneXus.Reorg;
namespace Jalnora.Security.API
{
   public class reorganization : GXReorganization {
      public static void Main()
      {
         new reorganization().execute();
      }

      public System.Collections.ArrayList execute()
      {
         if (Config.ConfigFileName.Length == 0)
            Config.ConfigFileName = "client.exe.config";
         try
         {
            new reorg().execute();
            GXReorganization.NotifyEnd();
         }
         catch (Exception e)
         {
            // Image-format errors are rethrown; any other exception is recorded as an error
            // message, and the log is still returned.
            if (GXReorganization.IsBadImageFormatException(e))
            {
               throw;
            }
            GXReorganization.NotifyError();
            GXReorganization.AddMsg(e.Message, null);
         }
         return GXReorganization.ReorgLog;
      }

      public override void ExecForm()
      {
         execute();
      }
   }
}
