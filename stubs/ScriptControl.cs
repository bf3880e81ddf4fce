// STAND-IN for the COM script control (MSScriptControl, msscript.ocx, Windows only). It hands the
// JavaScript on to the Jint engine (NuGet Jint 4.18.0).
using System;
using Jint;
using Jint.Native;

namespace MSScriptControl
{
    /// <summary>
    /// The members of the script control that the program uses.
    /// </summary>
    public interface ScriptControl
    {
        /// <summary>
        /// Script language name ("javascript").
        /// </summary>
        string Language { get; set; }

        /// <summary>
        /// Restrict scripts to the safe subset.
        /// </summary>
        bool UseSafeSubset { get; set; }

        /// <summary>
        /// Runs code at global level, so its functions stay defined for Run.
        /// </summary>
        void AddCode(string code);

        /// <summary>
        /// Calls the global function procedureName with parameters and returns its result.
        /// </summary>
        object Run(string procedureName, ref object[] parameters);
    }

    /// <summary>
    /// Stand-in script control running JavaScript with Jint. Jint gives scripts no access to the
    /// host, so UseSafeSubset is only stored. Calls are serialised: one engine, one caller at a time.
    /// </summary>
    public class ScriptControlClass : ScriptControl
    {
        private readonly object syncRoot = new object();
        private readonly Engine engine = new Engine();

        /// <summary>
        /// Script language name; only JavaScript is run.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Stored only.
        /// </summary>
        public bool UseSafeSubset { get; set; }

        /// <summary>
        /// Runs code at global level; script errors are thrown as Jint exceptions.
        /// </summary>
        public void AddCode(string code)
        {
            lock (syncRoot)
            {
                engine.Execute(code ?? "");
            }
        }

        /// <summary>
        /// Calls a global function. Whole numbers come back as int (or long when outside the int
        /// range), other numbers as double, strings as string, undefined and null as null.
        /// </summary>
        public object Run(string procedureName, ref object[] parameters)
        {
            JsValue result;
            lock (syncRoot)
            {
                result = engine.Invoke(procedureName, parameters ?? new object[0]);
            }
            object value = result.ToObject();
            if (value is double)
            {
                double d = (double)value;
                if (Math.Floor(d) == d && Math.Abs(d) < 9007199254740992.0)
                {
                    if (d >= int.MinValue && d <= int.MaxValue)
                    {
                        return (int)d;
                    }
                    return (long)d;
                }
            }
            return value;
        }
    }
}
