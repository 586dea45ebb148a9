/*
 * Runs the plug-in's report modules and goods picture lookup against a local HTTP server and an
 * XML data file. xUnit builds a new instance for each test. The constructor picks a free loopback
 * port and starts a thread that answers only /shirt.png with a picture. It then clears the static
 * picture cache and the right keys, grants all six plug-in rights, and writes the data file named
 * by ApplicationServer.DataFile. Reports are opened as forms, and Until pumps window messages
 * until their background picture fill hides the progress bar. Dispose closes the listener, which
 * ends the serving thread, and deletes the data file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Torvoza.Eip;
using Torvoza.Example;
using Torvoza.Plugin;
using Torvoza.Plugin.Agent;
using Torvoza.Report.Core;
using Xunit;

public class PluginTests : IDisposable
{
    // Right key, caption, module and report of each plug-in class.
    static readonly string[][] Plugins =
    {
        new[] { "RptCheck", "渠道零售单报表", "Torvoza.Report.Client.Customer.ShopCheck", "ShopCheck" },
        new[] { "Plugin_RptStockDistribution", "库存分布报表", "RptStockDistribution", "StockDistribution" },
        new[] { "Plugin_RptStockSale_CustHorizontal", "销售库存对比报表(渠道横排)", "RptStockSale_CustHorizontal", "StockSale" },
        new[] { "Plugin_RptStockSale", "销售库存对比报表", "RptStockSale", "StockSale2" },
        new[] { "RptStockSaleTotal", "销售库存对比汇总报表", "Torvoza.Report.Client.Sale.StockSaleTotal", "StockSaleTotal" },
        new[] { "RptStockStruct", "库存结构报表", "Torvoza.Report.Client.Stock.StockStruct", "StockStruct" },
    };
    /// <summary>
    /// The plug-in assembly's path, found from a type it contains; every LoadModules call reads
    /// this file.
    /// </summary>
    static readonly string PluginFile = typeof(ExtenDataShopCheck).Assembly.Location;
    /// <summary>
    /// Shirt is the only body the server sends, and Kept is preset in 外套's row. The two colours
    /// make the byte arrays differ, so an assertion can tell a downloaded picture from one left
    /// untouched.
    /// </summary>
    static readonly byte[] Shirt = Png(Color.Blue), Kept = Png(Color.Red);
    readonly HttpListener listener = new HttpListener();
    readonly string url;

    public PluginTests()
    {
        // Port 0 lets the system choose a free port. The TcpListener is stopped at once so that
        // HttpListener can take that port.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        // A background thread does not keep the test process alive if the listener is never
        // closed.
        new Thread(Serve) { IsBackground = true }.Start();
        // The cache is static, so it is cleared here; otherwise pictures cached by an earlier test
        // would be reused.
        Torvoza.Plugin.GoodsPicture.pictureCachData.Clear();
        AccessRightManager.RightKeys.Clear();
        AccessRightManager.RightKeys.UnionWith(Plugins.Select(p => p[0]));
        WriteData(typeof(byte[]));
    }

    public void Dispose()
    {
        // Closing the listener makes the blocked GetContext throw, which the empty catch in Serve
        // absorbs, ending the loop.
        listener.Close();
        File.Delete(ApplicationServer.DataFile);
    }

    void Serve()
    {
        try
        {
            while (true)
            {
                var context = listener.GetContext();
                // Every other path, such as missing.png or coat.png, gets a 404 with an empty
                // body.
                context.Response.StatusCode = context.Request.Url.AbsolutePath == "/shirt.png" ? 200 : 404;
                if (context.Response.StatusCode == 200) context.Response.OutputStream.Write(Shirt, 0, Shirt.Length);
                context.Response.Close();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// A 4×4 bitmap with only its first pixel set, so each colour encodes to a distinct PNG.
    /// </summary>
    static byte[] Png(Color color)
    {
        using (var bitmap = new Bitmap(4, 4))
        using (var stream = new MemoryStream())
        {
            bitmap.SetPixel(0, 0, color);
            bitmap.Save(stream, ImageFormat.Png);
            return stream.ToArray();
        }
    }

    /// <summary>Each report's rows: 衬衫 twice (once untrimmed) with a picture, 外套 whose URL does not answer.</summary>
    void WriteData(Type pictureType)
    {
        var data = new DataSet();
        var pictures = data.Tables.Add("GoodsPicture");
        pictures.Columns.Add("GoodsName");
        pictures.Columns.Add("URL");
        pictures.Columns.Add("Description");
        pictures.Columns.Add("Type", typeof(int));
        // 衬衫 has an empty URL, one that answers 404 and one that answers with Shirt. 外套's only URL
        // answers 404.
        pictures.Rows.Add("衬衫", "", "正面", 0);
        pictures.Rows.Add("衬衫", url + "missing.png", "正面", 1);
        pictures.Rows.Add("衬衫", url + "shirt.png", "侧面", 2);
        pictures.Rows.Add("外套", url + "coat.png", "正面", 1);
        foreach (var plugin in Plugins)
        {
            var rows = data.Tables.Add(plugin[3]);
            rows.Columns.Add("货品名称");
            rows.Columns.Add("图片", pictureType);
            // Both 衬衫 rows start without a picture. The second is padded with spaces, so its
            // getting Shirt shows that names are trimmed before lookup.
            rows.Rows.Add("衬衫", null);
            rows.Rows.Add(" 衬衫 ", null);
            rows.Rows.Add("外套", pictureType == typeof(string) ? (object)"kept" : Kept);
        }
        ApplicationServer.DataFile = Path.GetTempFileName();
        // WriteSchema keeps the int and byte[] column types when the file is read back.
        data.WriteXml(ApplicationServer.DataFile, XmlWriteMode.WriteSchema);
    }

    static BaseReport Open(Type report)
    {
        // As in the client, the worker reports to the window's thread.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        var form = (BaseReport)Activator.CreateInstance(report);
        form.Show();
        return form;
    }

    static void Until(Func<bool> done)
    {
        // Polls every 10 ms for up to 30 seconds. DoEvents runs the callbacks the worker posted,
        // without which the condition could never change.
        for (var end = DateTime.Now.AddSeconds(30); !done(); Thread.Sleep(10))
        {
            Assert.True(DateTime.Now < end, "timed out");
            Application.DoEvents();
        }
    }

    [Fact]
    public void EachCaptionIsListedOnlyForItsOwnRight()
    {
        foreach (var plugin in Plugins)
        {
            AccessRightManager.RightKeys.Clear();
            AccessRightManager.RightKeys.Add(plugin[0]);
            // With one right granted, exactly one caption is listed, e.g. 库存分布报表 for
            // Plugin_RptStockDistribution.
            Assert.Equal(new[] { plugin[1] }, Program.LoadModules(PluginFile).Values.Select(m => m.Key));
        }
    }

    [Fact]
    public void EachReportIsRegisteredUnderItsModule()
    {
        var modules = Program.LoadModules(PluginFile);
        // Each entry reads module, caption, then report type, e.g. "RptStockSale 销售库存对比报表
        // Torvoza.Plugin.StockSale2". Both sides are sorted, so the order LoadModules returns does
        // not matter.
        Assert.Equal(Plugins.Select(p => p[2] + " " + p[1] + " Torvoza.Plugin." + p[3]).OrderBy(m => m),
            modules.Select(m => m.Key + " " + m.Value.Key + " " + m.Value.Value.FullName).OrderBy(m => m));
    }

    [Fact]
    public void EachReportShowsItsRowsInItsGrid()
    {
        foreach (var module in Program.LoadModules(PluginFile).Values)
        {
            using (var report = Open(module.Value))
            {
                Assert.Equal(3, report.ReportControl.DataSource.Rows.Count);
                Assert.Equal(3, report.ReportControl.GridView.Grid.Rows.Count);
                // Waits for the picture fill to finish before the form is disposed.
                Until(() => report.ReportControl.ProgressBarEditItem.Visibility == BarItemVisibility.Never);
            }
        }
    }

    [Fact]
    public void PicturesFillTheRowsOfEachNameThatHasOne()
    {
        using (var report = Open(typeof(ShopCheck)))
        {
            var progress = report.ReportControl.ProgressBarEditItem;
            // The bar is visible right after Show, while the lookup is still running.
            Assert.Equal(BarItemVisibility.Always, progress.Visibility);
            Until(() => progress.Visibility == BarItemVisibility.Never);
            var rows = report.ReportControl.DataSource.Rows;
            // Rows 0 and 1 get the picture from 衬衫's one reachable URL, while row 2 keeps Kept
            // because 外套 has none.
            Assert.Equal(Shirt, rows[0]["图片"]);
            Assert.Equal(Shirt, rows[1]["图片"]);
            Assert.Equal(Kept, rows[2]["图片"]);
        }
    }

    [Fact]
    public void PictureLookupKeepsOnlyReachableUrlsAndCachesThem()
    {
        Assert.Equal(Shirt, Torvoza.Plugin.GoodsPicture.GetGoodsPictureData("衬衫", true).Picture);
        // A cached name is not asked of the server again: the data file is gone.
        File.Delete(ApplicationServer.DataFile);
        Assert.Equal(Shirt, Torvoza.Plugin.GoodsPicture.GetGoodsPictureData("衬衫", true).Picture);
    }

    [Fact]
    public void TwoWorkersLookingUpOneNameAtOnceBothGetItsPicture()
    {
        var pictures = new byte[2][];
        var workers = new[] { 0, 1 }.Select(n => new Thread(() =>
        {
            // Swallowing failures leaves the slot null, so a worker that throws fails the final
            // assertion instead of crashing the run.
            try { pictures[n] = Torvoza.Plugin.GoodsPicture.GetGoodsPictureData("衬衫", true).Picture; }
            catch (Exception) { }
        })).ToList();
        // Both lookups finish their downloads while the cache is held, then both store at once.
        lock (Torvoza.Plugin.GoodsPicture.pictureCachData)
        {
            workers.ForEach(worker => worker.Start());
            // Gives both threads time to reach the cache lock while it is still held here.
            Thread.Sleep(2000);
        }
        workers.ForEach(worker => worker.Join());
        Assert.Equal(new[] { Shirt, Shirt }, pictures);
    }

    [Fact]
    public void NameWithNothingReachableIsNotCached()
    {
        // 外套's only URL answers 404, so the lookup gives null and stores nothing.
        Assert.Null(Torvoza.Plugin.GoodsPicture.GetGoodsPictureData("外套", true));
        Assert.False(Torvoza.Plugin.GoodsPicture.pictureCachData.ContainsKey("外套"));
    }

    [Fact]
    public void ReportWithoutByteArrayPictureColumnIsLeftAlone()
    {
        // Rewrites the data with a string picture column that the reports should not touch.
        WriteData(typeof(string));
        using (var report = Open(typeof(ShopCheck)))
        {
            Assert.Equal(BarItemVisibility.Never, report.ReportControl.ProgressBarEditItem.Visibility);
            // No picture editor is attached, and the progress bar was never shown.
            Assert.Null(report.ReportControl.GridView.Columns["图片"].ColumnEdit);
        }
    }
}
