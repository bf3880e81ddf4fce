// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.CSharp;
using Obremex.CommonLib.App;

namespace Obremex.CommonLib.Util
{
    /// <summary>
    /// A C# source file compiled at run time into an in-memory assembly, whose methods can then be
    /// called by name.
    /// </summary>
    public class CSharpAssembly
    {
        private readonly Assembly assembly;
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        private CSharpAssembly(Assembly assembly)
        {
            this.assembly = assembly;
        }

        /// <summary>
        /// Compiles the file with references to the usual framework assemblies. null when the file
        /// cannot be read or does not compile; the compiler messages go to the log.
        /// </summary>
        public static CSharpAssembly LoadCode(string sourceFilePath)
        {
            try
            {
                string source = System.IO.File.ReadAllText(sourceFilePath);
                CompilerParameters parameters = new CompilerParameters();
                parameters.GenerateExecutable = false;
                parameters.GenerateInMemory = true;
                parameters.ReferencedAssemblies.AddRange(new string[]
                {
                    "System.dll", "System.Core.dll", "System.Xml.dll", "System.Xml.Linq.dll",
                    "System.Data.dll", "System.Web.dll", "Microsoft.CSharp.dll"
                });
                CompilerResults results;
                using (CSharpCodeProvider provider = new CSharpCodeProvider())
                {
                    results = provider.CompileAssemblyFromSource(parameters, source);
                }
                bool failed = false;
                foreach (CompilerError error in results.Errors)
                {
                    if (error.IsWarning)
                    {
                        Log.OutputInfo(sourceFilePath + ": " + error.ToString());
                    }
                    else
                    {
                        failed = true;
                        Log.OutputError(sourceFilePath + ": " + error.ToString());
                    }
                }
                if (failed)
                {
                    return null;
                }
                return new CSharpAssembly(results.CompiledAssembly);
            }
            catch (Exception e)
            {
                Log.OutputException(e);
                return null;
            }
        }

        /// <summary>
        /// Calls a public method, static or instance (one instance per class is kept), and
        /// returns its result. An empty className means the first public class that has the
        /// method. null when the class or method is missing or the call throws (logged).
        /// </summary>
        public object RunMethod(string className, string methodName, object[] args)
        {
            try
            {
                int argCount = args == null ? 0 : args.Length;
                MethodInfo method = null;
                foreach (Type type in assembly.GetTypes())
                {
                    if (!type.IsClass || !type.IsPublic)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(className) && type.FullName != className && type.Name != className)
                    {
                        continue;
                    }
                    method = FindMethod(type, methodName, argCount);
                    if (method != null)
                    {
                        break;
                    }
                }
                if (method == null)
                {
                    Log.OutputError(string.Format("CSharpAssembly: no method {0} in class '{1}'", methodName, className));
                    return null;
                }
                object target = null;
                if (!method.IsStatic)
                {
                    lock (instances)
                    {
                        if (!instances.TryGetValue(method.DeclaringType, out target))
                        {
                            target = Activator.CreateInstance(method.DeclaringType);
                            instances.Add(method.DeclaringType, target);
                        }
                    }
                }
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Log.OutputException(e.InnerException ?? e);
                return null;
            }
            catch (Exception e)
            {
                Log.OutputException(e);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName, int argCount)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance))
            {
                if (method.Name == methodName && method.GetParameters().Length == argCount)
                {
                    return method;
                }
            }
            return null;
        }
    }
}
