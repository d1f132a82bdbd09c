using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Resources;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.IO;

namespace WebServiceDemo
{
    [WebService(Namespace = "http://services.example/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class ServiceDemo : System.Web.Services.WebService
    {
        private static byte[] Block;
        private BinaryReader reader;
        private FileStream stream;
        private int BlockSize = 1024;
        private string FileName = "ServiceDemo.asmx.cs";

        public ServiceDemo()
        {
            Block = null;
        }

        /// <summary>
        /// Provides Block size for broken up transfers of files
        /// </summary>
        /// <param name="size">int</param>
        [WebMethod(EnableSession = true)]
        public void SetBlockSize(int size)
        {
            Session["BlockSize"] = size;
        }

        [WebMethod(EnableSession = true)]
        public bool FileIs(string filename)
        {
            if (Session["BlockSize"] == null)
                Session["BlockSize"] = BlockSize;
            if (Session["reader"] != null)
                ((BinaryReader)Session["reader"]).Close();
            string baseFolder = Server.MapPath(".");
            FileName = baseFolder + "\\" + filename;
            try
            {
                string fullPath = Path.GetFullPath(FileName);
                string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                {
                    Session["reader"] = null;
                    return false;
                }
                stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                Session["reader"] = new BinaryReader(stream);
            }
            catch (Exception)
            {
                Session["reader"] = null;
                return false;
            }
            return true;
        }

        /// <returns>Byte Array</returns>
        [WebMethod(EnableSession = true)]
        public byte[] GetBlock()
        {
            byte[] Block = null;
            if (Session["reader"] != null)
            {
                BinaryReader reader = (BinaryReader)Session["reader"];
                int BlockSize = (int)Session["BlockSize"];
                Block = reader.ReadBytes(BlockSize);
                if (Block.Length == 0)
                {
                    reader.Close();
                    Session["reader"] = null;
                }
            }
            return Block;
        }

    }
}
