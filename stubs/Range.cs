// Stand-in for the Range of the Excel interop assembly, over a ClosedXML range. Addresses given to
// get_Range are relative to the range's top-left cell, as Excel reads them.
using System.Collections;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Range : IEnumerable
    {
        private enum Items { Cells, Rows, Columns }

        private readonly IXLRange range;
        private readonly Items items;

        internal Range(IXLRange range) : this(range, Items.Cells)
        {
        }

        private Range(IXLRange range, Items items)
        {
            this.range = range;
            this.items = items;
        }

        private int FirstRow
        {
            get { return range.RangeAddress.FirstAddress.RowNumber; }
        }

        private int FirstColumn
        {
            get { return range.RangeAddress.FirstAddress.ColumnNumber; }
        }

        private Range Area(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            return new Range(range.Worksheet.Range(firstRow, firstColumn, lastRow, lastColumn));
        }

        public Range get_Range(object cell1, object cell2)
        {
            IXLAddress first = range.Worksheet.Cell((string)cell1).Address;
            IXLAddress last = range.Worksheet.Cell((string)cell2).Address;
            return Area(FirstRow + first.RowNumber - 1, FirstColumn + first.ColumnNumber - 1,
                FirstRow + last.RowNumber - 1, FirstColumn + last.ColumnNumber - 1);
        }

        public Range EntireRow
        {
            get { return Area(FirstRow, 1, FirstRow + range.RowCount() - 1, XLHelper.MaxColumnNumber); }
        }

        public Range Rows
        {
            get { return new Range(range, Items.Rows); }
        }

        public Range Columns
        {
            get { return new Range(range, Items.Columns); }
        }

        public Range Cells
        {
            get { return new Range(range, Items.Cells); }
        }

        public int Count
        {
            get
            {
                switch (items)
                {
                    case Items.Rows:
                        return range.RowCount();
                    case Items.Columns:
                        return range.ColumnCount();
                    default:
                        return range.RowCount() * range.ColumnCount();
                }
            }
        }

        /// <summary>
        /// The top-left cell's value: null when empty, a double for a number or date, a bool, or
        /// else the text.
        /// </summary>
        public object Value2
        {
            // Excel gives a two-dimensional array for a range of more than one cell and an Int32
            // code for an error value; this stub reads only the first cell and gives errors as
            // text.
            get
            {
                XLCellValue value = range.FirstCell().Value;
                if (value.IsBlank)
                    return null;
                if (value.IsUnifiedNumber)
                    return value.GetUnifiedNumber();
                if (value.IsBoolean)
                    return value.GetBoolean();
                return value.ToString();
            }
        }

        /// <summary>
        /// One Range a row for Rows, else a cell, row by row.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            int lastRow = FirstRow + range.RowCount() - 1;
            int lastColumn = FirstColumn + range.ColumnCount() - 1;
            // Enumerating Columns falls to the cell loop below and yields single cells, where
            // Excel yields one Range per column.
            if (items == Items.Rows)
            {
                for (int row = FirstRow; row <= lastRow; row++)
                    yield return Area(row, FirstColumn, row, lastColumn);
            }
            else
            {
                for (int row = FirstRow; row <= lastRow; row++)
                    for (int column = FirstColumn; column <= lastColumn; column++)
                        yield return Area(row, column, row, column);
            }
        }
    }
}
