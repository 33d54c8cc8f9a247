// Stand-in for the proxy template that the host CAD program ships beside its executable. The real
// proxy's runtime belongs to the host; each method here only prints the values put in for the
// placeholders and its own name.
using System;

namespace Autodesk.SubassemblyComposer.CivilRuntime
{
    public class %SubassemblyClassName_Proxy%
    {
        public void Draw()
        {
            Report("Draw");
        }

        public void GetLogicalNames()
        {
            Report("GetLogicalNames");
        }

        public void GetInputParameters()
        {
            Report("GetInputParameters");
        }

        public void GetOutputParameters()
        {
            Report("GetOutputParameters");
        }

        static void Report(string method)
        {
            Console.WriteLine("%SubassemblyClassName_Proxy% %XamlFileName_Proxy% %Version_Proxy%: " + method);
        }
    }
}
