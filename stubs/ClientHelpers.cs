// Stand-in for the client's helper libraries: ConvertToString, CommonService.ExistsRemoteFile and the
// picture rows' conversion of Torvoza.Eip.Controls.GoodsPicture.
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using Torvoza.Core;

namespace Torvoza.Core
{
    public static class ObjectExtensions
    {
        public static string ConvertToString(this object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }
    }

    public static class CommonService
    {
        /// <summary>True when a request for the URL is answered with success.</summary>
        public static bool ExistsRemoteFile(string url)
        {
            try
            {
                var request = WebRequest.Create(url);
                request.Timeout = 5000;
                using (request.GetResponse()) return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

namespace Torvoza.Eip.Controls
{
    public class GoodsPicture
    {
        public class PictureData
        {
            public int Type { get; set; }
            public string Url { get; set; }
            public byte[] Picture { get; set; }
        }

        /// <summary>One PictureData for each row, keyed by the row's trimmed Description.</summary>
        public static Dictionary<string, PictureData> ConvertToPictureData(DataTable table)
        {
            var result = new Dictionary<string, PictureData>();
            foreach (DataRow row in table.Rows)
            {
                result[row["Description"].ConvertToString().Trim()] = new PictureData
                {
                    Type = Convert.ToInt32(row["Type"]),
                    Url = row["URL"].ConvertToString()
                };
            }
            return result;
        }
    }
}
