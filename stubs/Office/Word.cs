// Stand-in for Word's object model (Microsoft.Office.Interop.Word) as the add-in calls it: a
// document of text, inline pictures and links, and a selection that may lie in a one-cell table
// of a given size and row height rule. Also the VSTO factory and ribbon types for Word.
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdRowHeightRule
    {
        wdRowHeightAuto = 0,
        wdRowHeightAtLeast = 1,
        wdRowHeightExactly = 2,
    }

    public class Application
    {
        public List<Document> Documents { get; } = new List<Document>();

        public Selection Selection => Documents.Count > 0 ? Documents[Documents.Count - 1].Selection : null;
    }

    public class Document
    {
        public Document()
        {
            Selection = new Selection(this);
        }

        /// <summary>Text, pictures, links and tables in the order they were inserted.</summary>
        public List<object> Content { get; } = new List<object>();

        public Selection Selection { get; }

        /// <summary>The user adds a one-cell table and puts the cursor into it.</summary>
        public Cell AddCell(float width, float height, WdRowHeightRule heightRule)
        {
            var cell = new Cell { Width = width, Height = height, HeightRule = heightRule };
            Content.Add(cell);
            Selection.Cell = cell;
            return cell;
        }
    }

    public class Selection
    {
        private readonly Document document;

        internal Selection(Document document)
        {
            this.document = document;
        }

        /// <summary>The table cell the cursor is in, or null.</summary>
        public Cell Cell { get; set; }

        internal List<object> Content => Cell?.Content ?? document.Content;

        public InlineShapes InlineShapes => new InlineShapes(this);
        public Hyperlinks Hyperlinks => new Hyperlinks();
        public Range Range => new Range(this);
        public Tables Tables => new Tables { Count = Cell == null ? 0 : 1 };
        public Cells Cells => new Cells(Cell);

        public void InsertAfter(string Text)
        {
            Content.Add(Text);
        }
    }

    public class Range
    {
        internal Range(Selection selection)
        {
            Selection = selection;
        }

        internal Selection Selection { get; }
    }

    public class Tables
    {
        public int Count { get; internal set; }
    }

    public class Cells
    {
        private readonly Cell cell;

        internal Cells(Cell cell)
        {
            this.cell = cell;
        }

        public int Count => cell == null ? 0 : 1;

        public Cell this[int Index] => Index == 1 ? cell : throw new System.ArgumentOutOfRangeException(nameof(Index));
    }

    public class Cell
    {
        public List<object> Content { get; } = new List<object>();
        public WdRowHeightRule HeightRule { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }
        public float TopPadding { get; set; }
        public float BottomPadding { get; set; }
        public float LeftPadding { get; set; } = 5.4f;
        public float RightPadding { get; set; } = 5.4f;
    }

    public class InlineShapes
    {
        private readonly Selection selection;

        internal InlineShapes(Selection selection)
        {
            this.selection = selection;
        }

        /// <summary>Inserts the picture at its own size, a pixel to a point.</summary>
        public InlineShape AddPicture(string FileName, object LinkToFile, object SaveWithDocument, object Range)
        {
            using (Image image = Image.FromFile(FileName))
            {
                var shape = new InlineShape(FileName, image.Width, image.Height);
                selection.Content.Add(shape);
                return shape;
            }
        }
    }

    public class InlineShape : OfficeStandIn.SizedShape
    {
        public InlineShape(string fileName, float width, float height) : base(width, height)
        {
            FileName = fileName;
        }

        public string FileName { get; }
        public bool Selected { get; private set; }

        /// <summary>The height in percent of the original height.</summary>
        public float ScaleHeight
        {
            get { return Height / OriginalHeight * 100; }
            set { Height = OriginalHeight * value / 100; }
        }

        /// <summary>The width in percent of the original width.</summary>
        public float ScaleWidth
        {
            get { return Width / OriginalWidth * 100; }
            set { Width = OriginalWidth * value / 100; }
        }

        public void Select()
        {
            Selected = true;
        }
    }

    public class Hyperlinks
    {
        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            var link = new Hyperlink { Address = (string)Address, TextToDisplay = TextToDisplay as string ?? (string)Address };
            ((Range)Anchor).Selection.Content.Add(link);
            return link;
        }
    }

    public class Hyperlink
    {
        public string Address { get; set; }
        public string TextToDisplay { get; set; }
    }
}

namespace Microsoft.Office.Tools.Word
{
    public class ApplicationFactory : Factory
    {
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
    }

    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
        }
    }
}
