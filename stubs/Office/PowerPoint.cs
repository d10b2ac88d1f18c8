// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint) as the add-in
// calls it: presentations of 960 x 540 point slides holding pictures and text boxes, and a
// window whose selection is text or nothing.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSelectionType
    {
        ppSelectionNone = 0,
        ppSelectionText = 3,
    }

    public enum PpAutoSize
    {
        ppAutoSizeNone = 0,
        ppAutoSizeShapeToFitText = 1,
    }

    public enum PpMouseActivation
    {
        ppMouseClick = 1,
        ppMouseOver = 2,
    }

    public enum PpActionType
    {
        ppActionNone = 0,
        ppActionHyperlink = 7,
    }

    public class Application
    {
        public List<Presentation> Presentations { get; } = new List<Presentation>();
        /// <summary>
        /// With no presentation open this stub gives null here, and ActiveWindow null as well,
        /// where PowerPoint raises an error.
        /// </summary>
        public Presentation ActivePresentation => Presentations.LastOrDefault();
        public DocumentWindow ActiveWindow => ActivePresentation?.Window;
    }

    public class Presentation
    {
        public Presentation()
        {
            Window = new DocumentWindow { View = new View { Slide = new Slide() } };
        }

        public PageSetup PageSetup { get; } = new PageSetup();
        public DocumentWindow Window { get; }
    }

    public class PageSetup
    {
        public float SlideWidth { get; set; } = 960;
        public float SlideHeight { get; set; } = 540;
    }

    public class DocumentWindow
    {
        public View View { get; set; }
        public Selection Selection => new Selection(View.Slide, SelectedText);

        /// <summary>The text the user has selected, or null.</summary>
        public TextRange SelectedText { get; set; }
    }

    public class View
    {
        public Slide Slide { get; set; }
    }

    public class Slide
    {
        public Shapes Shapes { get; } = new Shapes();

        /// <summary>The links that clicking the slide's text follows.</summary>
        public Hyperlinks Hyperlinks => new Hyperlinks(Shapes.Where(s => s.TextFrame != null).SelectMany(s => s.TextFrame.Runs).Select(r => r.ActionSettings[PpMouseActivation.ppMouseClick]).Where(a => a.Action == PpActionType.ppActionHyperlink).Select(a => a.Hyperlink));
    }

    public class Selection
    {
        internal Selection(Slide slide, TextRange text)
        {
            SlideRange = new SlideRange(slide);
            TextRange = text;
        }

        public PpSelectionType Type => TextRange == null ? PpSelectionType.ppSelectionNone : PpSelectionType.ppSelectionText;
        /// <summary>
        /// With no text selected this stub gives null, where PowerPoint raises an error when
        /// TextRange is read.
        /// </summary>
        public TextRange TextRange { get; }
        public SlideRange SlideRange { get; }
    }

    public class SlideRange
    {
        private readonly Slide slide;

        internal SlideRange(Slide slide)
        {
            this.slide = slide;
        }

        public Shapes Shapes => slide.Shapes;
    }

    public class Shapes : List<Shape>
    {
        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
        {
            var shape = new Shape(Left, Top, Width, Height) { FileName = FileName };
            Add(shape);
            return shape;
        }

        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
        {
            var shape = new Shape(Left, Top, Width, Height) { TextFrame = new TextFrame() };
            Add(shape);
            return shape;
        }
    }

    public class Shape : OfficeStandIn.SizedShape
    {
        public Shape(float left, float top, float width, float height) : base(width, height)
        {
            Left = left;
            Top = top;
        }

        public string FileName { get; set; }
        public TextFrame TextFrame { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public bool Selected { get; private set; }

        /// <summary>Scales from the top left corner, by a factor of the original or the current height.</summary>
        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale = MsoScaleFrom.msoScaleFromTopLeft)
        {
            // fScale is ignored here, so the top left corner always stays put, while PowerPoint
            // also scales from the middle or the bottom right when asked.
            Height = (RelativeToOriginalSize == MsoTriState.msoTrue ? OriginalHeight : Height) * Factor;
        }

        public void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale = MsoScaleFrom.msoScaleFromTopLeft)
        {
            Width = (RelativeToOriginalSize == MsoTriState.msoTrue ? OriginalWidth : Width) * Factor;
        }

        public void Select(MsoTriState Replace = MsoTriState.msoTrue)
        {
            // Replace is ignored in this stub, so other shapes stay as they were, unlike
            // PowerPoint, where msoTrue replaces the current selection.
            Selected = true;
        }
    }

    public class TextFrame
    {
        /// <summary>The text as runs, each with its own click action.</summary>
        internal List<TextRange> Runs { get; } = new List<TextRange>();
        public TextRange TextRange => new TextRange(this, null);
        public PpAutoSize AutoSize { get; set; }
        public MsoTriState WordWrap { get; set; }
    }

    public class TextRange
    {
        private readonly TextFrame frame;
        private readonly string text;
        private readonly Dictionary<PpMouseActivation, ActionSetting> actions = new Dictionary<PpMouseActivation, ActionSetting> { { PpMouseActivation.ppMouseClick, new ActionSetting() } };

        /// <param name="text">a run's text; null for the whole frame</param>
        public TextRange(TextFrame frame, string text)
        {
            this.frame = frame;
            this.text = text;
        }

        public string Text => text ?? string.Concat(frame.Runs.Select(r => r.text));

        public Dictionary<PpMouseActivation, ActionSetting> ActionSettings => actions;

        /// <summary>Inserts the text after this range; returns the inserted text's range.</summary>
        public TextRange InsertAfter(string NewText)
        {
            var run = new TextRange(frame, NewText);
            frame.Runs.Insert(text == null ? frame.Runs.Count : frame.Runs.IndexOf(this) + 1, run);
            return run;
        }

        public TextRange Select()
        {
            return this;
        }
    }

    public class ActionSetting
    {
        public PpActionType Action { get; set; }
        public Hyperlink Hyperlink { get; } = new Hyperlink();
    }

    public class Hyperlinks : List<Hyperlink>
    {
        internal Hyperlinks(IEnumerable<Hyperlink> links) : base(links)
        {
        }
    }

    public class Hyperlink
    {
        public string Address { get; set; }
    }
}
