/*
 * Holds one queued task: the site that handles it, its URL, an md5 value, the grid row that shows
 * it, and whether to show a tip, which defaults to true.
 */
using System;
using System.Windows.Forms;

using Newtonsoft.Json;
using Obremex.CommonLib.Util;
using Obremex.CommonLib;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.App;
using Obremex.Download.Gather;
using Obremex.Download.Album;

namespace Obremex.Download.MultiTask
{
    public class MultiTaskItem
    {
        public Site site;
        public String url, md5;
        public DataGridViewRow dgvr;
        public bool showTip;
        public MultiTaskItem()
        {
            this.showTip = true;
        }
    }
   
    
}
