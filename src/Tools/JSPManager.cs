/*
 * Holds one JavaScript engine from the COM ScriptControl, created lazily through Instance, so
 * script files loaded through Instance share one engine.
 */
using MSScriptControl;
using Obremex.CommonLib.App;

namespace Obremex.Download.Tools
{
    public class JSPManager
    {
        private static JSPManager _Instance;
        private ScriptControl msc;

        public static JSPManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new JSPManager();
                }
                return _Instance;
            }
        }

        public JSPManager()
        {
            this.MSScriptControl = new ScriptControlClass();
            this.MSScriptControl.Language = "javascript";
        }

        /// <summary>
        /// The whole file is added in one AddCode call, so its top-level functions and variables
        /// join the control's global code.
        /// </summary>
        public void AddCodeFromFile(string filename)
        {
            string code = CommonLib.IO.File.readEntireFileContent(filename);
            this.MSScriptControl.AddCode(code);
        }

        public ScriptControl MSScriptControl
        {
            get
            {
                return msc;
            }
            set
            {
                msc = value;
            }
        }
    }
}
