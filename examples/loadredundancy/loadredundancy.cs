using GeneXus.Configuration;
namespace Jalnora.Security.API
{
   // Runs the role- and user-permission name syncs on the data stores of client.exe.config.
   public class loadredundancy
   {
      public static void Main( )
      {
         if (Config.ConfigFileName.Length == 0)
            Config.ConfigFileName = "client.exe.config";
         new roleappprmloadredundancy().execute();
         new userappprmloadredundancy().execute();
      }
   }
}
