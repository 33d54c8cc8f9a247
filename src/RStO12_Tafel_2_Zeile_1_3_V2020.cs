/*
 * Wraps a proxy assembly that is compiled at run time and forwards four parameterless calls to one
 * instance inside it. The static constructor runs once, before the class is first used. It decides
 * whether to rebuild the proxy DLL next to this assembly from a template next to the host
 * executable, compiles it if needed, then loads it by reflection. It caches four MethodInfo
 * objects and one proxy instance in static fields. Every wrapper instance shares that one proxy,
 * and the public methods only invoke the cached methods on it.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace Subassembly
{
    class RStO12_Tafel_2_Zeile_1_3_V2020
    {
        /// <summary>
        /// The one proxy instance behind every wrapper object; it stays null until loading
        /// succeeds.
        /// </summary>
        static object _subassemblyProxy;
        static System.Reflection.MethodInfo _DrawMethod;
        static System.Reflection.MethodInfo _GetLogicalNamesMethod;
        static System.Reflection.MethodInfo _GetInputParametersMethod;
        static System.Reflection.MethodInfo _GetOutputParametersMethod;

        static RStO12_Tafel_2_Zeile_1_3_V2020()        {
            _subassemblyProxy = null;
            _DrawMethod = null;
            _GetLogicalNamesMethod = null;
            _GetInputParametersMethod = null;
            _GetOutputParametersMethod = null;

            string assemblyFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string DLLFilePath = Path.Combine(assemblyFolder, "d31fd117d7df400b8dfbbbd577b4198a_Proxy.dll");
            string exeFolder = Path.GetDirectoryName(Application.ExecutablePath);
            string templateFilePath = Path.Combine(exeFolder, "ProxyDllTemplate.tpl");

            // A rebuild happens when the DLL is absent, or when the template exists and was
            // written later than the DLL. For example, a DLL written at 10:00 and a template
            // written at 10:05 give a rebuild, while an existing DLL with no template is kept as
            // is.
            bool needCompile = false;
            if (!File.Exists(DLLFilePath))
                needCompile = true;
            else
            {
                if (File.Exists(templateFilePath))
                {
                    DateTime dllFileModifiedTime = File.GetLastWriteTime(DLLFilePath);
                    DateTime tempFileModifiedTime = File.GetLastWriteTime(templateFilePath);

                    if (dllFileModifiedTime <  tempFileModifiedTime)
                        needCompile = true;
                }
            }

            if (needCompile)
            {
                string sourceCodesTemplate = File.ReadAllText(templateFilePath);
                // Placeholders are filled by plain text replacement, each occurrence replaced; any
                // placeholder not listed here stays in the source unchanged.
                string sourceCodes = sourceCodesTemplate.Replace("%SubassemblyClassName_Proxy%", "RStO12_Tafel_2_Zeile_1_3_V2020");
                sourceCodes = sourceCodes.Replace("%XamlFileName_Proxy%", "d31fd117d7df400b8dfbbbd577b4198a");
                sourceCodes = sourceCodes.Replace("%Version_Proxy%", "13.0.613.0");

                string[] assembliesReferenced = new string[] { "System.Windows.Forms.dll", "Microsoft.CSharp.dll", "System.dll" };

                // An existing DLL is deleted before the compile writes a new one to the same path.
                if (File.Exists(DLLFilePath))
                    File.Delete(DLLFilePath);

                CompileCodes(sourceCodes, assembliesReferenced, DLLFilePath);
            }

            // Runs whether or not a compile took place; if the compile threw, it is never reached
            // and the type initializer fails.
            InitializeMethods(DLLFilePath);
        }

        static void InitializeMethods(string dllFile)
        {
            try
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(dllFile);

                // Passing true makes GetType throw when the type is missing instead of returning
                // null.
                Type proxyType = assembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.RStO12_Tafel_2_Zeile_1_3_V2020", true);

                // Lookup is by name only, so a missing method yields null here, and overloads
                // would make GetMethod throw.
                _DrawMethod = proxyType.GetMethod("Draw");
                _GetLogicalNamesMethod = proxyType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = proxyType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = proxyType.GetMethod("GetOutputParameters");

                _subassemblyProxy = Activator.CreateInstance(proxyType);
            }
            catch (Exception)
            {
                // For debug
                Debug.Assert(false);

                // The failure is passed on, like a compile failure, so callers see its cause on first
                // use of the class instead of a null reference later.
                throw;
            }
        }

        static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The third argument asks the compiler to include debug information in the output DLL.
            CompilerParameters CompileParameters = new CompilerParameters(assembliesReferenced, outputDLLPath, true);

            CompileParameters.GenerateExecutable = false;

            using (Microsoft.CSharp.CSharpCodeProvider codeProvider = new Microsoft.CSharp.CSharpCodeProvider())
            {

                CompilerResults compileResult = codeProvider.CompileAssemblyFromSource(CompileParameters, new string[] { sourceCodes });
                // Errors, not warnings, abort the build, so a failed compile never reaches the
                // loading step.
                if (compileResult.Errors.HasErrors)
                {
                    throw new ApplicationException("Failed to compile assembly from source!" + compileResult.Errors.ToString());
                }
            }
        }

        /// <summary>
        /// Invoke passes no arguments, so the proxy method must take none; any return value is
        /// discarded, and exceptions from the proxy arrive wrapped in TargetInvocationException.
        /// </summary>
        public void Draw()
        {
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetLogicalNames()
        {
            _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
        }


        public void GetOutputParameters()
        {
            _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetInputParameters()
        {
            _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
        }
    }
}
