// Stand-in for the runtime's reorganization support: the log, the options from the command line, and
// the blocks that run in number order. Only the members that the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using GeneXus.Procedure;

namespace GeneXus.Reorg
{
   public class GXReorganization : GXProcedure
   {
      public static ArrayList ReorgLog = new ArrayList();
      internal static GXReorganization Running;
      internal static Dictionary<int, string> Messages = new Dictionary<int, string>();
      static string[] options = Environment.GetCommandLineArgs();

      public GXReorganization( )
      {
         Running = this;
      }

      public virtual void ExecForm( )
      {
      }

      // Every message prints as it is logged.
      public static void AddMsg( string msg, object data )
      {
         Console.WriteLine(msg);
         ReorgLog.Add(msg);
      }

      public static void SetMsg( int block, string msg )
      {
         Messages[block] = msg;
      }

      public static void SetCheckError( string msg )
      {
         Environment.ExitCode = 1;
         AddMsg(msg, null);
      }

      public static void NotifyError( )
      {
         Environment.ExitCode = 1;
         AddMsg("Reorganization failed", null);
      }

      public static void NotifyEnd( )
      {
         AddMsg(Environment.ExitCode == 0 ? "Reorganization completed" : "Reorganization not done", null);
      }

      public static bool IsBadImageFormatException( Exception e )
      {
         return e is BadImageFormatException;
      }

      protected static bool IsResumeMode( )
      {
         return options.Contains("-resume");
      }

      protected static bool MustRunCheck( )
      {
         return ! options.Contains("-nocheck");
      }

      protected static bool PrintOnlyRecordCount( )
      {
         return options.Contains("-recordcount");
      }

      protected static void PrintRecordCount( string table, int count )
      {
         AddMsg(table + ": " + count + " rows", null);
      }
   }

   public static class ReorgExecute
   {
      static SortedDictionary<int, string> blocks = new SortedDictionary<int, string>();

      public static void RegisterBlockForSubmit( int block, string method )
      {
         blocks[block] = method;
      }

      // Runs each block by its method of the running reorganization; an exception ends the run.
      public static void SubmitAll( )
      {
         foreach ( KeyValuePair<int, string> block in blocks )
         {
            GXReorganization.AddMsg(GXReorganization.Messages[block.Key], null);
            try
            {
               GXReorganization.Running.GetType().GetMethod(block.Value).Invoke(GXReorganization.Running, null);
            }
            catch ( TargetInvocationException e )
            {
               ExceptionDispatchInfo.Throw(e.InnerException);
            }
         }
      }
   }
}
