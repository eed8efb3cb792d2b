/*
 * Merges the Excel output of several batch exporters into one workbook file. Callers set Size,
 * fill the Parts slots, then export: each non-null part writes to a temporary file, which is
 * opened so its worksheets can be copied into one workbook. Initialize picks the save dialog's
 * filter from the requested Excel format, and the chosen filter index later sets the saved
 * workbook's Excel version.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.FileOp;
using DALSARIO.Utilities.Utils;
using Syncfusion.XlsIO;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class MultiSheetExporter : ExporterBase
    {
        private int _size;

        public MultiSheetExporter()
        {
            var filters = EnumUtils.GetValues<ExcelFormats>();
            // Builds one filter pair per ExcelFormats value, a description then "*.extension", so
            // filter order follows the enum value order.
            SaveDialogOptions = new FileDialogOptions
            {
                Filter = string.Join("|", filters.Select(f => f.GetString() + "|*." + f.GetExtension())),
            };
        }

        /// <summary>
        /// 저장창 정보
        /// </summary>
        public override FileDialogOptions SaveDialogOptions { get; }

        /// <summary>
        /// 그래프 파트들의 수
        /// </summary>
        public int Size
        {
            get => _size;
            set
            {
                _size = value;
                // Setting Size throws away any parts already assigned and replaces them with that
                // many empty slots; a negative value makes Enumerable.Repeat throw.
                Parts = Enumerable.Repeat((IExporter)null, value).ToList();
            }
        }

        /// <summary>
        /// 내보내기 파트들
        /// </summary>
        public List<IExporter> Parts { get; private set; }

        /// <summary>
        /// 내보내기 타입 초기화
        /// </summary>
        /// <param name="formats"></param>
        public override void Initialize(ExportFormats formats)
        {
            SaveDialogOptions.InitFilterIndex(formats.ExcelFormat);
        }

        /// <summary>
        /// Excel로 내보내기
        /// </summary>
        /// <param name="file"></param>
        protected override void ExportingFunc(string file)
        {
            var engine = new ExcelEngine();
            var app = engine.Excel;
            app.DefaultVersion = ExcelVersion.Xlsx;
            var endWorkbook = app.Workbooks.Create(1);

            // Empty slots are skipped, and every remaining part must implement IBatchExporter or
            // the cast throws.
            foreach (var part in Parts.Where(p => p != null))
            {
                using (var tmp = new TmpFile(Path.GetExtension(file)))
                {
                    ((IBatchExporter)part).Export(tmp.Path);
                    using (var stream = new FileStream(tmp.Path, FileMode.Open, FileAccess.Read))
                    {
                        var newWorkbook = app.Workbooks.Open(stream);
                        endWorkbook.Worksheets.AddCopy(newWorkbook.Worksheets);
                    }
                }
            }

            // Removes the blank sheet made by Create(1), leaving only the copied sheets.
            endWorkbook.Worksheets.Remove(0);
            var version = (ExcelVersion)SaveDialogOptions.FilterIndex;
            using(Stream stream = File.Create(file))
            {
                endWorkbook.Version = version;
                endWorkbook.SaveAs(stream);
            }
        }
    }
}
