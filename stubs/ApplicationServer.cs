// Stand-in for the application server: answers from one data file, a DataSet XML with its schema, whose
// path the client sets. The table GoodsPicture (GoodsName, URL, Description, Type) holds the goods'
// pictures; each report's rows are in the table named after the report's class.
using System.Data;

namespace Torvoza.Plugin.Agent
{
    public static class ApplicationServer
    {
        public static string DataFile { get; set; }

        public static DataSet Read()
        {
            var data = new DataSet();
            data.ReadXml(DataFile, XmlReadMode.ReadSchema);
            return data;
        }
    }

    public static class GoodsPicture
    {
        /// <summary>The picture rows of the given goods name, in the first table.</summary>
        public static DataSet GetGoodsPictureUrlEx(string goodsName)
        {
            var pictures = ApplicationServer.Read().Tables["GoodsPicture"];
            var result = pictures.Clone();
            foreach (DataRow row in pictures.Rows)
            {
                if (Equals(row["GoodsName"], goodsName)) result.ImportRow(row);
            }
            var data = new DataSet();
            data.Tables.Add(result);
            return data;
        }
    }
}
