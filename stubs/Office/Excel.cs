// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel) as the add-in calls it:
// workbooks of sheets of cells of one fixed size, the active cell, pictures with position and
// size, hyperlinks; a value the user types into a cell raises SheetChange.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_SheetChangeEventHandler(object Sh, Range Target);

    public enum XlReferenceStyle
    {
        xlA1 = 1,
        xlR1C1 = -4150,
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public Workbook ActiveWorkbook => Workbooks.Count > 0 ? Workbooks[Workbooks.Count - 1] : null;

        public object ActiveSheet => ActiveWorkbook?.ActiveSheet;

        public Range ActiveCell => ActiveWorkbook?.ActiveSheet.ActiveCell;

        public event AppEvents_SheetChangeEventHandler SheetChange;

        /// <summary>The user types a value into a cell; Excel keeps typed numbers as numbers.</summary>
        public void Type(Range cell, string value)
        {
            cell.Value = double.TryParse(value, out double number) ? (object)number : value;
            SheetChange?.Invoke(cell.Parent, cell);
        }
    }

    public class Workbooks : List<Workbook>
    {
        public Workbook Add(string path, string name)
        {
            var workbook = new Workbook(path, name);
            Add(workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        public Workbook(string path, string name)
        {
            Path = path;
            Name = name;
            ActiveSheet = new Worksheet(this, "Sheet1");
            Worksheets.Add(ActiveSheet);
        }

        public string Path { get; }
        public string Name { get; }
        public List<Worksheet> Worksheets { get; } = new List<Worksheet>();
        public Worksheet ActiveSheet { get; set; }
    }

    public class Worksheet
    {
        /// <summary>Every cell has Excel's standard size, in points.</summary>
        public const double CellWidth = 48, CellHeight = 15;

        public readonly Dictionary<(int, int), object> Values = new Dictionary<(int, int), object>();

        public Worksheet(Workbook parent, string name)
        {
            Parent = parent;
            Name = name;
            ActiveCell = Cells[1, 1];
        }

        public string Name { get; }
        public object Parent { get; }
        public Range Cells => new Range(this, 1, 1, 1048576, 16384);
        public Shapes Shapes { get; } = new Shapes();
        public Hyperlinks Hyperlinks { get; } = new Hyperlinks();
        public Range ActiveCell { get; internal set; }
    }

    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int rows;
        private readonly int columns;

        public Range(Worksheet sheet, int row, int column, int rows = 1, int columns = 1)
        {
            this.sheet = sheet;
            Row = row;
            Column = column;
            this.rows = rows;
            this.columns = columns;
        }

        public Range this[int row, int column] => new Range(sheet, Row + row - 1, Column + column - 1);

        public int Row { get; }
        public int Column { get; }
        public Range Cells => this;
        public long CountLarge => (long)rows * columns;
        public object Parent => sheet;
        public Hyperlinks Hyperlinks => sheet.Hyperlinks;
        public double Left => (Column - 1) * Worksheet.CellWidth;
        public double Top => (Row - 1) * Worksheet.CellHeight;
        public double Width => columns * Worksheet.CellWidth;
        public double Height => rows * Worksheet.CellHeight;

        /// <summary>The value of the range's first cell: text or a number, late-bound as in Office's interop.</summary>
        public dynamic Value
        {
            get { return sheet.Values.TryGetValue((Row, Column), out object value) ? value : null; }
            // Only the first cell is stored, even for a larger range, where Excel sets every cell.
            // Unlike Excel, assigning a value here raises no SheetChange; only Application.Type
            // does.
            set { sheet.Values[(Row, Column)] = value; }
        }

        /// <summary>Address[RowAbsolute, ColumnAbsolute, ReferenceStyle], absolute when missing.</summary>
        public RangeAddress Address => new RangeAddress(this);

        public object Select()
        {
            sheet.ActiveCell = this[1, 1];
            return true;
        }
    }

    public class RangeAddress
    {
        private readonly Range range;

        internal RangeAddress(Range range)
        {
            this.range = range;
        }

        public string this[object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle]
        {
            get
            {
                // Any range gives only its first cell here, where Excel gives both corners of a
                // multi-cell range, such as $A$1:$B$2. R1C1 output here is always absolute,
                // whatever RowAbsolute and ColumnAbsolute say.
                if (ReferenceStyle == XlReferenceStyle.xlR1C1)
                {
                    return $"R{range.Row}C{range.Column}";
                }
                string column = string.Empty;
                for (int number = range.Column; number > 0; number = (number - 1) / 26)
                {
                    column = (char)('A' + (number - 1) % 26) + column;
                }
                return (false.Equals(ColumnAbsolute) ? "" : "$") + column + (false.Equals(RowAbsolute) ? "" : "$") + range.Row;
            }
        }
    }

    public class Shapes : List<Shape>
    {
        public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
        {
            var shape = new Shape(Filename, Left, Top, Width, Height);
            Add(shape);
            return shape;
        }
    }

    public class Shape : OfficeStandIn.SizedShape
    {
        public Shape(string fileName, float left, float top, float width, float height) : base(width, height)
        {
            FileName = fileName;
            Left = left;
            Top = top;
        }

        public string FileName { get; }
        public float Left { get; set; }
        public float Top { get; set; }
        public bool Selected { get; private set; }

        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, object Scale = null)
        {
            // The Scale argument is ignored and Top is kept, as Excel does with its default
            // msoScaleFromTopLeft.
            Height = (RelativeToOriginalSize == MsoTriState.msoTrue ? OriginalHeight : Height) * Factor;
        }

        public object Select(object Replace = null)
        {
            Selected = true;
            return true;
        }
    }

    public class Hyperlinks : List<Hyperlink>
    {
        /// <summary>Links the anchor cell, which then shows the text to display (else the address).</summary>
        public Hyperlink Add(object Anchor, string Address, object SubAddress, object ScreenTip, object TextToDisplay)
        {
            // SubAddress and ScreenTip are ignored here; Excel stores them on the hyperlink.
            var link = new Hyperlink { Anchor = (Range)Anchor, Address = Address, TextToDisplay = TextToDisplay as string ?? Address };
            link.Anchor.Value = link.TextToDisplay;
            Add(link);
            return link;
        }
    }

    public class Hyperlink
    {
        public Range Anchor { get; set; }
        public string Address { get; set; }
        public string TextToDisplay { get; set; }
    }
}
