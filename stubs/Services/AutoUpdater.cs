// Stand-in for Ezhu.AutoUpdater (not served), the client of the program's update server:
// the update server is not rebuilt, so the check finds no newer version and does nothing else.
namespace Ezhu.AutoUpdater
{
    public static class Updater
    {
        public static void CheckUpdateStatus()
        {
        }
    }
}
