// Stand-in for CMSDataAnalysisCore (the maker's separate vibration-analysis module, not in the repository):
// CMSOPC's AnalyseCMS thread only creates Class1 and calls DataAnalysis() every five seconds.
namespace CMSDataAnalysisCore
{
    public class Class1
    {
        public void DataAnalysis()
        {
        }
    }
}
