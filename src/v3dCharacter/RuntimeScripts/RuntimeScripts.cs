/*
 * Compiles C# source text into a library assembly held as a byte array, then creates LoopScript
 * instances from those bytes. Compile writes the assembly to a temporary file, reads the bytes
 * back and deletes the file, and reports failures through a callback instead of throwing. The
 * bytes then go to GetRuntimeInstantiate for one named class, or to GetRuntimeAllInstantiate for
 * every matching type. Each of these calls loads the bytes again as a new assembly.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace v3dCharacter.RuntimeScripts
{
    public class RuntimeScripts
    {
        /// <summary>
        /// Returns true with compiledData set only after a successful build. On failure,
        /// compiledData stays null and exceptHandler gets the combined compiler messages or the
        /// caught exception, so exceptHandler must not be null.
        /// </summary>
        public static bool Compile(string[] sources, string[] references, Action<Exception> exceptHandler, out byte[] compiledData)
        {
            compiledData = null;
            try
            {
                var provider = new Microsoft.CSharp.CSharpCodeProvider();
                var compilerParams = new CompilerParameters()
                {
                    CompilerOptions = "/target:library"
                };
                foreach (var assembly in references)
                {
                    compilerParams.ReferencedAssemblies.Add(assembly);
                }
                string tempFile = Path.GetTempFileName();
                compilerParams.OutputAssembly = tempFile;
                // GetTempFileName creates an empty file to reserve a unique name; deleting it
                // leaves only the path, which the compiler uses for its output.
                File.Delete(tempFile);
                // Warnings also land in Errors; only real errors fail the build below.
                var compilerResults = provider.CompileAssemblyFromSource(compilerParams, sources);
                if (compilerResults.Errors.HasErrors)
                {
                    string errorString = "Errors building " + compilerResults.PathToAssembly;
                    foreach (CompilerError error in compilerResults.Errors)
                    {
                        errorString += Environment.NewLine + error.ToString();
                    }
                    exceptHandler(new ApplicationException(errorString));
                    return false;
                }
                else
                {
                    compiledData = File.ReadAllBytes(tempFile);
                    Thread.Sleep(10);
                    File.Delete(tempFile);
                    return true;
                }
            }
            catch (Exception ex)
            {
                exceptHandler(ex);
                return false;
            }
        }


        public static LoopScript GetRuntimeInstantiate(byte[] data, string className = "program")
        {
            // GetType needs the namespace-qualified name and returns null when there is no match,
            // so the default finds only a top-level type named program.
            Type scriptType = Assembly.Load(data).GetType(className);
            if (scriptType == null)
            {
                return null;
            }
                

            ConstructorInfo ctor = scriptType.GetConstructor(new Type[] { });
            if (ctor == null)
            {
                return null;
            }
                

            object instance = ctor.Invoke(null);
            if (instance == null)
                return null;

            // A type that can be built but does not implement LoopScript also yields null.
            return instance as LoopScript;
        }

        public static LoopScript[] GetRuntimeAllInstantiate(byte[] data)
        {
            List<LoopScript> scripts = new List<LoopScript>();
            Type[] allTypes = Assembly.Load(data).GetTypes();
            foreach (Type scriptType in allTypes)
            {
                if (scriptType == null)
                {
                    continue;
                }

                ConstructorInfo ctor = scriptType.GetConstructor(new Type[] { });
                if (ctor == null)
                {
                    continue;
                }


                // Every type with a public parameterless constructor is instantiated, so
                // constructors of types that are not LoopScript also run before those objects are
                // dropped.
                object instance = ctor.Invoke(null);
                if (instance == null)
                    continue;
                LoopScript script = instance as LoopScript;
                if (script != null)
                {
                    scripts.Add(script);
                }
            }

            return scripts.ToArray();
        }
    }
}
