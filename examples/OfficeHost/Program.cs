// Plays Office's part for one add-in: creates the stand-in application with one open document,
// starts the add-in as that host does, loads its ribbon and runs the commands read from standard
// input: click ID [N], show, ribbon, the user's own edits, quit.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Excel = Microsoft.Office.Interop.Excel;
using OneNote = Microsoft.Office.Interop.OneNote;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

namespace OfficeHost
{
    /// <summary>
    /// The command loop and the ribbon callbacks share this static state. Main sets ribbon,
    /// LoadRibbon sets controls, and Print and Click read both, so LoadRibbon must run before any
    /// print or click.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The object whose public methods serve as ribbon callbacks. For the hosted add-ins it is
        /// what AddInBase.Load returns; for OneNote it is the add-in itself.
        /// </summary>
        private static object ribbon;
        /// <summary>
        /// Every button, toggleButton and dropDown in the custom UI, at any depth and in document
        /// order. Ids are looked up with Single, so they must be unique.
        /// </summary>
        private static XElement[] controls;
        /// <summary>
        /// The last known state of each toggle, set by its getPressed callback and flipped by
        /// Click; an id not yet seen counts as not pressed.
        /// </summary>
        private static readonly Dictionary<string, bool> pressed = new Dictionary<string, bool>();

        /// <summary>
        /// Only Id carries data for the callbacks; Context and Tag are always null.
        /// </summary>
        private class Control : IRibbonControl
        {
            public string Id { get; set; }
            public object Context => null;
            public string Tag => null;
        }

        /// <summary>
        /// Given to the onLoad callback. An invalidation reprints the whole ribbon or one control,
        /// which runs its get callbacks again; an unknown ControlID makes Single throw.
        /// </summary>
        private class RibbonUI : IRibbonUI
        {
            public void Invalidate() => PrintRibbon();
            public void InvalidateControl(string ControlID) => Print(controls.Single(c => (string)c.Attribute("id") == ControlID));
        }

        [STAThread]
        public static int Main(string[] args)
        {
            // Without an argument, host is empty, which falls to the usage message and exit code
            // 2.
            string host = args.Length > 0 ? args[0] : string.Empty;
            var services = new ServiceContainer();
            AddInBase addIn = null;
            Action show;
            // Hosts that set no edit commands keep this, so every unknown line prints the help.
            Func<string[], bool> edit = words => false;
            Action quit;
            switch (host)
            {
                case "excel":
                    var excel = new Excel.Application();
                    Excel.Workbook book = excel.Workbooks.Add(Directory.GetCurrentDirectory(), "Book1.xlsx");
                    // Registered under the interop Application type, in the container the add-in
                    // is constructed with.
                    services.AddService(typeof(Excel.Application), excel);
                    addIn = new TabletPCExcelAddIn.ThisAddIn(new Microsoft.Office.Tools.Excel.ApplicationFactory(), services);
                    show = () => ShowSheet(book.ActiveSheet);
                    // "select B3" makes that cell active. "type B3 TEXT" joins the remaining words
                    // with one space, so "type A1 a   b" stores "a b", and the stub's Type raises
                    // SheetChange. A wrong word count makes the expression false, which prints the
                    // help.
                    edit = words => words[0] == "select" && words.Length == 2 ? Cell(book.ActiveSheet, words[1]).Select() != null
                        : words[0] == "type" && words.Length > 2 && Do(() => excel.Type(Cell(book.ActiveSheet, words[1]), string.Join(" ", words.Skip(2))));
                    break;
                case "word":
                    var word = new Word.Application();
                    var document = new Word.Document();
                    word.Documents.Add(document);
                    services.AddService(typeof(Word.Application), word);
                    addIn = new TabletPCWordAddIn.ThisAddIn(new Microsoft.Office.Tools.Word.ApplicationFactory(), services);
                    show = () => ShowContent(document.Content, "");
                    // "cell WIDTH HEIGHT" adds a table cell of exact height; a number that
                    // float.Parse rejects throws, and the loop prints the error.
                    edit = words => words[0] == "cell" && words.Length == 3 && Do(() => document.AddCell(float.Parse(words[1]), float.Parse(words[2]), Word.WdRowHeightRule.wdRowHeightExactly));
                    break;
                case "powerpoint":
                    var powerPoint = new PowerPoint.Application();
                    var presentation = new PowerPoint.Presentation();
                    powerPoint.Presentations.Add(presentation);
                    services.AddService(typeof(PowerPoint.Application), powerPoint);
                    addIn = new TabletPCPowerPointAddIn.ThisAddIn(new Factory(), services);
                    show = () => ShowSlide(presentation);
                    // "select text" selects the slide's text box; any other second word clears the
                    // selection.
                    edit = words => words[0] == "select" && words.Length == 2 && Do(() => SelectText(presentation, words[1] == "text"));
                    break;
                case "onenote":
                    var oneNote = new OneNote.ApplicationClass();
                    var addInOneNote = new TabletPCOfficeAddIn.SeldaVioCAMOneNote();
                    // The OneNote add-in is connected through reflection. The connect mode is
                    // value 1 of whatever enum the second parameter of OnConnection declares, so
                    // no reference to that enum type is needed, and the add-in passes itself as
                    // the add-in instance.
                    MethodInfo onConnection = addInOneNote.GetType().GetMethod("OnConnection");
                    onConnection.Invoke(addInOneNote, new object[] { oneNote, Enum.ToObject(onConnection.GetParameters()[1].ParameterType, 1), addInOneNote, new object[0] });
                    // Call then finds GetCustomUI and the other callbacks on the add-in itself.
                    ribbon = addInOneNote;
                    show = () => ShowPage(oneNote);
                    quit = () =>
                    {
                        MethodInfo onDisconnection = addInOneNote.GetType().GetMethod("OnDisconnection");
                        // Shutdown runs in this order: OnBeginShutdown first, then OnDisconnection
                        // with value 0 of its first parameter's enum.
                        addInOneNote.OnBeginShutdown(ref Unused);
                        onDisconnection.Invoke(addInOneNote, new object[] { Enum.ToObject(onDisconnection.GetParameters()[0].ParameterType, 0), new object[0] });
                    };
                    // Jumps past the Load and Unload below, which would otherwise replace ribbon
                    // and quit.
                    goto loaded;
                default:
                    Console.Error.WriteLine("usage: OfficeHost excel|word|powerpoint|onenote");
                    return 2;
            }
            ribbon = AddInBase.Load(addIn);
            quit = () => AddInBase.Unload(addIn);
        loaded:
            LoadRibbon("Microsoft." + host);
            // Reading stops at the end of input as well as at quit, and both paths reach quit()
            // below.
            for (string line; (line = Console.ReadLine()) != null;)
            {
                // Empty entries are dropped, so extra spaces between words don't matter and a
                // blank line is skipped.
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                // An exception from one command is printed and the loop goes on; the inner
                // exception is shown when there is one.
                try
                {
                    if (words[0] == "quit")
                    {
                        break;
                    }
                    else if (words[0] == "click" && words.Length > 1)
                    {
                        // N is the dropDown item index. Without it, -1 is passed, which only
                        // non-dropDown controls can take, since ElementAt(-1) throws.
                        Click(words[1], words.Length > 2 ? int.Parse(words[2]) : -1);
                    }
                    else if (words[0] == "show")
                    {
                        show();
                    }
                    else if (words[0] == "ribbon")
                    {
                        PrintRibbon();
                    }
                    else if (!edit(words))
                    {
                        Console.WriteLine("commands: click ID [N], show, ribbon, quit" + (host == "excel" ? ", select B3, type B3 TEXT" : host == "word" ? ", cell WIDTH HEIGHT" : host == "powerpoint" ? ", select text|none" : ""));
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + (ex.InnerException ?? ex).Message);
                }
            }
            // quit runs outside the try, so an exception there ends the program.
            quit();
            return 0;
        }

        /// <summary>
        /// A field because OnBeginShutdown takes it by ref.
        /// </summary>
        private static Array Unused = new object[0];

        /// <summary>
        /// Lets a void action stand in a boolean &amp;&amp; chain. Returning true marks the command
        /// as recognized, so no help is printed.
        /// </summary>
        private static bool Do(Action action)
        {
            action();
            return true;
        }

        /// <summary>Calls the ribbon's callback by its name, as Office does; prints what it throws.</summary>
        private static object Call(string callback, params object[] arguments)
        {
            try
            {
                // Methods are matched by name and argument count only. No match, or two overloads
                // with the same count, make Single throw; that is printed and the result is null.
                return ribbon.GetType().GetMethods().Single(m => m.Name == callback && m.GetParameters().Length == arguments.Length).Invoke(ribbon, arguments);
            }
            catch (Exception ex)
            {
                // A TargetInvocationException is unwrapped so the add-in's own exception is shown.
                Console.WriteLine($"callback {callback} failed: {(ex is TargetInvocationException ? ex.InnerException : ex)}");
                return null;
            }
        }

        private static void LoadRibbon(string ribbonId)
        {
            // If GetCustomUI fails, Call returns null and parsing throws before the command loop
            // starts.
            XElement customUI = XElement.Parse((string)Call("GetCustomUI", ribbonId));
            controls = customUI.Descendants().Where(e => e.Name.LocalName == "button" || e.Name.LocalName == "toggleButton" || e.Name.LocalName == "dropDown").ToArray();
            // onLoad runs before any loadImage or get callback, so the add-in receives its
            // RibbonUI first.
            Call((string)customUI.Attribute("onLoad"), new RibbonUI());
            // Each distinct image name is loaded once, however many controls share it.
            foreach (string image in controls.Select(c => (string)c.Attribute("image")).Where(i => i != null).Distinct())
            {
                object picture = Call((string)customUI.Attribute("loadImage"), image);
                Console.WriteLine($"image {image}: {picture?.GetType().Name ?? "none"}");
            }
            PrintRibbon();
        }

        private static void PrintRibbon()
        {
            foreach (XElement control in controls)
            {
                Print(control);
            }
        }

        private static void Print(XElement control)
        {
            string id = (string)control.Attribute("id");
            string state = string.Empty;
            // Every attribute whose name starts with get is taken as a callback name. Its result
            // is printed without the prefix; for example, getLabel returning Insert adds "
            // Label=Insert".
            foreach (XAttribute get in control.Attributes().Where(a => a.Name.LocalName.StartsWith("get")))
            {
                object value = Call(get.Value, new Control { Id = id });
                // Keeps the add-in's own pressed state, so the next click flips from it.
                if (get.Name.LocalName == "getPressed" && value is bool on)
                {
                    pressed[id] = on;
                }
                state += $" {get.Name.LocalName.Substring(3)}={value}";
            }
            Console.WriteLine($"{control.Name.LocalName} {id} \"{(string)control.Attribute("label")}\"{state}");
        }

        private static void Click(string id, int item)
        {
            // An unknown id makes Single throw, and the command loop prints the error.
            XElement control = controls.Single(c => (string)c.Attribute("id") == id);
            string onAction = (string)control.Attribute("onAction");
            var ribbonControl = new Control { Id = id };
            if (control.Name.LocalName == "toggleButton")
            {
                // A toggle never seen counts as off, so its first click sends true.
                pressed[id] = !(pressed.TryGetValue(id, out bool on) && on);
                Call(onAction, ribbonControl, pressed[id]);
            }
            else if (control.Name.LocalName == "dropDown")
            {
                // The selected item's id is the id of the dropDown's child at that index; index 2
                // picks the third child.
                Call(onAction, ribbonControl, (string)control.Elements().ElementAt(item).Attribute("id"), item);
            }
            else
            {
                Call(onAction, ribbonControl);
            }
            Console.WriteLine("done");
        }

        private static Excel.Range Cell(Excel.Worksheet sheet, string address)
        {
            // The leading letters are the column and the rest is the row. AB12 has 2 letters: A=1
            // and B=2 give 1*26+2=28, so it is row 12, column 28. Lowercase letters count the
            // same.
            int letters = address.TakeWhile(char.IsLetter).Count();
            int column = address.Substring(0, letters).ToUpperInvariant().Aggregate(0, (number, letter) => number * 26 + letter - 'A' + 1);
            return sheet.Cells[int.Parse(address.Substring(letters)), column];
        }

        private static string A1(Excel.Range cell) => cell.Address[true, true, Excel.XlReferenceStyle.xlA1];

        private static void ShowSheet(Excel.Worksheet sheet)
        {
            Console.WriteLine($"sheet {sheet.Name}, active cell {A1(sheet.ActiveCell)}");
            // Keys are (row, column) tuples, so ordering lists the cells row by row, left to
            // right.
            foreach (var value in sheet.Values.OrderBy(v => v.Key))
            {
                Console.WriteLine($"  {A1(sheet.Cells[value.Key.Item1, value.Key.Item2])}: {value.Value}");
            }
            foreach (Excel.Shape picture in sheet.Shapes)
            {
                Console.WriteLine($"  picture {picture.FileName} at {picture.Left},{picture.Top} size {picture.Width:0.#} x {picture.Height:0.#}");
            }
            foreach (Excel.Hyperlink link in sheet.Hyperlinks)
            {
                Console.WriteLine($"  link in {A1(link.Anchor)} to {link.Address}");
            }
        }

        /// <summary>
        /// Table cells recurse with two more spaces of indent; items of any other type print as
        /// trimmed text.
        /// </summary>
        private static void ShowContent(List<object> content, string indent)
        {
            foreach (object item in content)
            {
                if (item is Word.InlineShape picture)
                {
                    Console.WriteLine($"{indent}picture {picture.FileName} size {picture.Width:0.#} x {picture.Height:0.#} ({picture.ScaleWidth:0.#}%)");
                }
                else if (item is Word.Hyperlink link)
                {
                    Console.WriteLine($"{indent}link \"{link.TextToDisplay}\" to {link.Address}");
                }
                else if (item is Word.Cell cell)
                {
                    Console.WriteLine($"{indent}table cell {cell.Width} x {cell.Height} ({cell.HeightRule}):");
                    ShowContent(cell.Content, indent + "  ");
                }
                else
                {
                    Console.WriteLine($"{indent}text \"{item.ToString().Trim()}\"");
                }
            }
        }

        private static void SelectText(PowerPoint.Presentation presentation, bool text)
        {
            // Text boxes have a text frame and pictures have none; the last text box on the
            // current slide is chosen.
            PowerPoint.Shape box = presentation.Window.View.Slide.Shapes.LastOrDefault(s => s.TextFrame != null);
            if (text && box == null)
            {
                // A text box starting with "Photo: " is created only when text is to be selected
                // and the slide has none.
                box = presentation.Window.View.Slide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 10, 10, 200, 20);
                box.TextFrame.TextRange.InsertAfter("Photo: ");
            }
            presentation.Window.SelectedText = text ? box.TextFrame.TextRange : null;
        }

        private static void ShowSlide(PowerPoint.Presentation presentation)
        {
            PowerPoint.Slide slide = presentation.Window.View.Slide;
            Console.WriteLine($"slide {presentation.PageSetup.SlideWidth} x {presentation.PageSetup.SlideHeight}, selection {presentation.Window.Selection.Type}");
            foreach (PowerPoint.Shape shape in slide.Shapes)
            {
                Console.WriteLine($"  {(shape.TextFrame == null ? "picture " + shape.FileName : "text box \"" + shape.TextFrame.TextRange.Text + "\"")} at {shape.Left:0.#},{shape.Top:0.#} size {shape.Width:0.#} x {shape.Height:0.#}");
            }
            foreach (PowerPoint.Hyperlink link in slide.Hyperlinks)
            {
                Console.WriteLine($"  link to {link.Address}");
            }
        }

        private static void ShowPage(OneNote.ApplicationClass oneNote)
        {
            oneNote.GetPageContent(oneNote.Windows.CurrentWindow.CurrentPageId, out string xml);
            XElement page = XElement.Parse(xml);
            // Leaf values longer than 100 characters are cut to their first 60. For example, a
            // 5000-character value prints 60 characters, then "... (5000 characters)".
            foreach (XElement data in page.Descendants().Where(e => !e.HasElements && e.Value.Length > 100))
            {
                data.Value = $"{data.Value.Substring(0, 60)}... ({data.Value.Length} characters)";
            }
            Console.WriteLine(page);
        }
    }
}
