// Stand-in for the host CAD program, which is not rebuilt here. It loads a subassembly by assembly
// path and class name, as the host's catalog names them, and makes the host's four calls in turn.
using System;
using System.Reflection;

class Host
{
    static void Main(string[] args)
    {
        // The class is internal, so the host finds and creates it by name.
        Type subassemblyType = Assembly.LoadFrom(args[0]).GetType(args[1], true);
        object subassembly = Activator.CreateInstance(subassemblyType);
        foreach (string method in new string[] { "GetLogicalNames", "GetInputParameters", "GetOutputParameters", "Draw" })
        {
            subassemblyType.GetMethod(method).Invoke(subassembly, null);
        }
    }
}
