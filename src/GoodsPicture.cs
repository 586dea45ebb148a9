/*
 * Fills a report grid's byte[] column "图片" with images looked up by the "货品名称" goods name.
 * ShowPictureToGrid checks the columns, prepares a progress bar and a picture editor, then starts
 * a BackgroundWorker. DoWork groups rows by name and fetches one picture per group, handing each
 * result through ReportProgress to ProgressChanged, which writes the bytes and moves the bar.
 * RunWorkerCompleted hides the bar. Lookups go through a static per-name cache guarded by locking
 * the dictionary itself.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using Torvoza.Plugin.Agent;
using Torvoza.Core;
using Torvoza.Report.Core;
using DevExpress.XtraGrid.Views.Grid;
using System.Linq;
using Torvoza.Eip.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using System.Net;
using PictureData = Torvoza.Eip.Controls.GoodsPicture.PictureData;

namespace Torvoza.Plugin
{
    public class GoodsPicture
    {
        /// <summary>
        /// Supplies the grid, the data table and the progress bar item that every instance method
        /// here reads.
        /// </summary>
        private readonly BaseReport ReportClient;
        public GoodsPicture(BaseReport baseReport)
        {
            ReportClient = baseReport;
        }
        /// <summary>
        /// Static cache keyed by goods name, shared across instances and locked on itself because
        /// lookups run on worker threads. Only successful lookups are stored, so names without a
        /// picture are queried again on every call.
        /// </summary>
        public static Dictionary<string, Dictionary<string, PictureData>> pictureCachData = new Dictionary<string, Dictionary<string, PictureData>>();
        public void ShowPictureToGrid()
        {
            if (ReportClient.ReportControl.IsContainsPicture()) return;

            if (!IsContainsPicture()) return;
            if (ReportClient.ReportControl.ProgressBarEditItem != null)
            {
                var repository = ReportClient.ReportControl.ProgressBarEditItem.Edit as RepositoryItemProgressBar;
                if (repository != null)
                {
                    repository.ProgressViewStyle = ProgressViewStyle.Broken;
                    repository.PercentView = true;
                    repository.ShowTitle = true;
                    // A minimum of 1 and a maximum equal to the row count match DoWork, which
                    // reports a running row count rather than a percentage.
                    repository.Minimum = 1;
                    repository.Maximum = ReportClient.ReportControl.DataSource.Rows.Count;
                    ReportClient.ReportControl.ProgressBarEditItem.Caption = "正在加载图片";
                    ReportClient.ReportControl.ProgressBarEditItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
            }
            var gridView = ReportClient.ReportControl.GridView;
            // The editor and width are only set when the column has no editor yet, so an editor
            // that is already assigned is kept.
            if (gridView.Columns["图片"].ColumnEdit == null)
            {
                gridView.Columns["图片"].Width = 160;
                var pic = new RepositoryItemPictureEdit { NullText = " ", SizeMode = PictureSizeMode.Zoom };
                gridView.Columns["图片"].ColumnEdit = pic;
            }
            // BackgroundWorker raises ProgressChanged and RunWorkerCompleted on the context that
            // called RunWorkerAsync, so a UI-thread caller gets its row writes on the UI thread.
            var worker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (ReportClient.ReportControl.ProgressBarEditItem == null) return;
            ReportClient.ReportControl.ProgressBarEditItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        }
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var worker = (BackgroundWorker)sender;
                // i starts at 1 and grows by each group's size before the lookup. For groups of 3
                // and 2 rows, it reports 4 and then 6, and groups with no picture still advance
                // it.
                var i = 1;
                // Grouping by trimmed name means each distinct name is looked up once and its
                // picture is shared by all its rows.
                var rowsByName = ReportClient.ReportControl.DataSource.AsEnumerable().GroupBy(x => x["货品名称"].ConvertToString().Trim());

                foreach (var dataRows in rowsByName)
                {
                    i += dataRows.Count();
                    if (worker.CancellationPending) return;

                    PictureData pictureData = null;
                    // A failing lookup for one name is swallowed so that the remaining groups
                    // still load.
                    try
                    {
                        pictureData = GetGoodsPictureData(dataRows.Key, true);
                    }
                    catch
                    {
                    }
                    if (pictureData == null) continue;
                    // The rows array and the picture are packed in this order, and
                    // worker_ProgressChanged unpacks them by index, so both sides must change
                    // together.
                    worker.ReportProgress(i, new object[] { dataRows.ToArray(), pictureData.Picture });
                }
            }
            catch
            {
            }
        }
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var resultObject = (object[])e.UserState;
            var workerRows = (DataRow[])resultObject[0];
            var workerPicture = (byte[])resultObject[1];
            if (ReportClient.ReportControl.ProgressBarEditItem != null)
            {
                ReportClient.ReportControl.ProgressBarEditItem.EditValue = e.ProgressPercentage;
            }
            
            if (workerPicture != null)
                foreach (DataRow dataRow in workerRows)
                {
                    dataRow["图片"] = workerPicture;
                }
        }

        public bool IsContainsPicture()
        {
            // Both columns must exist, and the picture column must be byte[], the type the worker
            // writes.
            return ReportClient.ReportControl.GridView.Columns["货品名称"] != null &&
                     ReportClient.ReportControl.GridView.Columns["图片"] != null &&
                     ReportClient.ReportControl.GridView.Columns["图片"].ColumnType == typeof(byte[]);
        }

        public static PictureData GetGoodsPictureData(string goods_Name,bool isLikeMatch)
        {
            // With isLikeMatch, the entry with the smallest Type is chosen. Otherwise the first
            // entry is taken. Dictionaries cached by this class hold one entry, so both paths give
            // the same picture for them.
            Dictionary<string, PictureData> result = GetGoodsPictureData(goods_Name);
            if (result == null) return null;

            if (isLikeMatch)
            {
                var selectPicture = result.OrderBy(x => x.Value.Type).FirstOrDefault();
                if (selectPicture.Value != null) return selectPicture.Value;
            }

            return result.First().Value;
        }

        public static Dictionary<string, PictureData> GetGoodsPictureData(string goods_Name)
        {
            Dictionary<string, PictureData> cachedData;
            // Only this lookup runs under the lock. The query and download below run unlocked, so
            // two threads that miss the same name may both download.
            lock (pictureCachData) pictureCachData.TryGetValue(goods_Name, out cachedData);
            if (cachedData != null)
            {
               return cachedData;
            }
            else
            {
                DataSet tables = Torvoza.Plugin.Agent.GoodsPicture.GetGoodsPictureUrlEx(goods_Name);
                if (tables == null || tables.Tables[0].Rows.Count == 0) return null;

                // Keeps rows with a non-empty URL that ExistsRemoteFile accepts, then the first
                // row per trimmed Description. For example, two reachable rows both described
                // "front" become one.
                var reachableRows = tables.Tables[0].AsEnumerable().Where(x => !string.IsNullOrEmpty(x["URL"].ConvertToString()) && CommonService.ExistsRemoteFile(x["URL"].ConvertToString())).GroupBy(x => x["Description"].ConvertToString().Trim()).Select(x => x.FirstOrDefault()).ToList();
                // CopyToDataTable throws on an empty sequence, so the count is checked first.
                if (reachableRows.Count == 0) return null;
                var reachableTable = reachableRows.CopyToDataTable();
                if (reachableTable == null || reachableTable.Rows.Count == 0) return null;
                var searchResult = Torvoza.Eip.Controls.GoodsPicture.ConvertToPictureData(reachableTable);
                //优先查询能访问到图片地址
                var reachablePicture = searchResult.FirstOrDefault(p => !string.IsNullOrEmpty(p.Value.Url) && CommonService.ExistsRemoteFile(p.Value.Url));

                if (reachablePicture.Key != null)
                {
                    // Only the first reachable picture is downloaded. A download error propagates
                    // to the caller.
                    using (var webClient = new WebClient()) reachablePicture.Value.Picture = webClient.DownloadData(reachablePicture.Value.Url);
                    var value = new Dictionary<string, PictureData> { { reachablePicture.Key, reachablePicture.Value } };

                    lock (pictureCachData)
                    {
                        // Another thread may have stored this name since the unlocked lookup. The
                        // first stored dictionary wins, and every caller gets that instance.
                        if (!pictureCachData.ContainsKey(goods_Name))
                        {
                            pictureCachData.Add(goods_Name, value);
                        }
                        return pictureCachData[goods_Name];
                    }
                }
            }

            return null;
        }
    }
}
