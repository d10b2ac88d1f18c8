// Stand-in for OneNote's object model (Microsoft.Office.Interop.OneNote) as the add-in calls it.
// It holds one notebook with one section and a current page, as OneNote page XML in OneNote's
// namespace, and does the host's work on it: the hierarchy, reading a page, merging page changes.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.OneNote
{
    public enum HierarchyScope
    {
        hsSelf = 0,
        hsChildren = 1,
        hsNotebooks = 2,
        hsSections = 3,
        hsPages = 4,
    }

    public class ApplicationClass
    {
        public static readonly XNamespace Namespace = "http://schemas.microsoft.com/office/onenote/2013/onenote";

        private readonly XElement notebooks;

        public ApplicationClass()
        {
            string pageId = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            notebooks = new XElement(Namespace + "Notebooks",
                new XElement(Namespace + "Notebook", new XAttribute("name", "Notebook"), new XAttribute("ID", "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}"),
                    new XElement(Namespace + "Section", new XAttribute("name", "Section"), new XAttribute("ID", "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}"),
                        new XElement(Namespace + "Page", new XAttribute("name", "Page"), new XAttribute("ID", pageId)))));
            Windows = new Windows { CurrentWindow = new Window { CurrentPageId = pageId } };
        }

        public Windows Windows { get; }

        /// <summary>The hierarchy below the node (all notebooks for null), down to the scope.</summary>
        public void GetHierarchy(string bstrStartNodeID, HierarchyScope hsScope, out string pbstrHierarchyXmlOut)
        {
            XElement start = string.IsNullOrEmpty(bstrStartNodeID) ? notebooks : FindNode(bstrStartNodeID);
            XElement copy = new XElement(start);
            int startLevel = Level(copy);
            int deepest = hsScope == HierarchyScope.hsSelf ? startLevel : hsScope == HierarchyScope.hsChildren ? startLevel + 1 : (int)hsScope - 1;
            foreach (XElement node in copy.Descendants().ToList())
            {
                int level = Level(node);
                if (level < 0 || level > deepest)
                {
                    node.Remove();
                }
            }
            pbstrHierarchyXmlOut = copy.ToString();
        }

        public void GetPageContent(string bstrPageID, out string pbstrPageXmlOut)
        {
            pbstrPageXmlOut = FindPage(bstrPageID).ToString();
        }

        /// <summary>
        /// Merges the page XML into the page with its ID: its attributes are set, a child with the
        /// objectID of an existing one replaces it, any other child is added with a new objectID.
        /// </summary>
        public void UpdatePageContent(string bstrPageChangesXmlIn, DateTime dateExpectedLastModified)
        {
            XElement changes = XElement.Parse(bstrPageChangesXmlIn);
            if (changes.Name != Namespace + "Page")
            {
                throw new ArgumentException("The XML is not a page in OneNote's namespace.");
            }
            XElement page = FindPage((string)changes.Attribute("ID"));
            foreach (XAttribute attribute in changes.Attributes())
            {
                page.SetAttributeValue(attribute.Name, attribute.Value);
            }
            foreach (XElement child in changes.Elements())
            {
                XElement existing = page.Elements().FirstOrDefault(e => (string)e.Attribute("objectID") != null && (string)e.Attribute("objectID") == (string)child.Attribute("objectID"));
                if (existing != null)
                {
                    existing.ReplaceWith(child);
                }
                else
                {
                    child.SetAttributeValue("objectID", "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}");
                    page.Add(child);
                }
            }
            page.SetAttributeValue("lastModifiedTime", DateTime.UtcNow.ToString("s") + "Z");
        }

        private static int Level(XElement node)
        {
            return Array.IndexOf(new[] { "Notebooks", "Notebook", "Section", "Page" }, node.Name.LocalName);
        }

        private XElement FindNode(string id)
        {
            XElement node = notebooks.Descendants().FirstOrDefault(e => (string)e.Attribute("ID") == id);
            if (node == null)
            {
                throw new ArgumentException("No object has the ID " + id);
            }
            return node;
        }

        private XElement FindPage(string id)
        {
            XElement page = FindNode(id);
            if (page.Name != Namespace + "Page")
            {
                throw new ArgumentException(id + " is not a page.");
            }
            return page;
        }
    }

    public class Windows
    {
        public Window CurrentWindow { get; set; }
    }

    public class Window
    {
        public string CurrentPageId { get; set; }
    }
}
