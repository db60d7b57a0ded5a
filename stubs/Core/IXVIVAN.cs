// Stand-in for IXVIVAN.DataCollect, the maker's separate UPS data-collection module (not in the
// repository; its one call, Program.cs, is never reached). Datacollect collects nothing.
namespace IXVIVAN
{
    public class DataCollect
    {
        public static void Datacollect() { }
    }
}
