namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            static void Main()
            {
                ThreadMain(hourstart, minitestart);
            }
        }
    }
}
