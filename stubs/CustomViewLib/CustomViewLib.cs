// Plain stand-in for CustomViewLib, the engine that draws the ticket templates on screen as a
// list of items (used by pellaVo.WPF's gsCore and EVTEREL's ticket and shift previews).
// Written from those callers: no template is rendered; Print gives one left-aligned text item per
// line of what DataToPrint holds (InterchangeDataLib.DataLines), and no image item.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CustomViewLib
{
    public class TemplateManager
    {
        public int PrintLanguage;

        public void Init(string charactersFile) { }
        public void LoadTemplate(string templateFile, string language, string templateId) { }
    }

    public class TemplateCreatedItem
    {
        public AccessText _AccessText;
        public ImageSource _Image;
    }

    public class CustomViewEngine
    {
        public object DataToPrint;

        public List<TemplateCreatedItem> Print(TemplateManager template, string language, string templateId)
        {
            List<TemplateCreatedItem> items = new List<TemplateCreatedItem>();
            foreach (string line in InterchangeDataLib.DataLines.Of(DataToPrint))
                items.Add(new TemplateCreatedItem { _AccessText = new AccessText { Text = line, TextAlignment = TextAlignment.Left } });
            return items;
        }
    }
}
