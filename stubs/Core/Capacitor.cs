// Stand-in for capacitor_alone_dll, the maker's separate capacitor-monitoring module (not in the
// repository). Main_entry returns at once: no capacitor monitoring runs.
namespace capacitor_alone_dll
{
    public class Capacitor
    {
        public void Main_entry() { }
    }
}
