// Stand-in for the Taramon.Exceller Excel automation library, which these machines lack: it opens a
// real .xlsx through ClosedXML instead of driving an Excel process. Only the members that
// IXVEVO.Doc calls are here.
using System;
using System.Linq;
using ClosedXML.Excel;
using Microsoft.Office.Interop.Excel;

namespace Taramon.Exceller
{
    /// <summary>
    /// Where a defined name is looked up.
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// A name scoped to the active sheet.
        /// </summary>
        Worksheet
    }

    public class ExcelManager : IDisposable
    {
        private XLWorkbook workbook;
        private IXLWorksheet activeSheet;

        public void Open(string path)
        {
            workbook = new XLWorkbook(path);
        }

        public void ActivateSheet(string name)
        {
            activeSheet = workbook.Worksheet(name);
        }

        /// <summary>
        /// Throws ArgumentException when the active sheet has no such name.
        /// </summary>
        public Range GetNamedRange(string name, Category scope)
        {
            IXLDefinedName definedName = activeSheet.DefinedName(name);
            return new Range(definedName.Ranges.First());
        }

        public void Dispose()
        {
            if (workbook != null)
                workbook.Dispose();
            workbook = null;
        }
    }
}
