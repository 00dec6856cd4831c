/*
 * Merges the application's resource dictionaries and hands out fresh copies of XAML visuals.
 * Initialize must run first, with Application.Current available. It swaps the dictionary named
 * "theme" for the Aero theme and appends the library's six dictionaries. Then PreLoadResources
 * serializes six Viewbox resources to XAML strings. Each Resource...Clone method parses its string
 * again, so every call yields a new, independent element that can go under its own parent. Calling
 * a clone method before Initialize leaves its string unset.
 */
namespace pellaVo.WPF
{
    using System;
    using System.Windows;
    using System.IO;
    using System.Collections.ObjectModel;

    public static class gsDictionaryManager
    {
        /// <summary>
        /// References to the dictionaries that Initialize merged into the application resources.
        /// </summary>
        static ResourceDictionary myresourcedictionary;
        static ResourceDictionary myexpandersdictionary;
        static ResourceDictionary mywaitingdictionary;
        static ResourceDictionary mygriddictionary;
        static ResourceDictionary mygridviewdictionary;
        static ResourceDictionary myPathRepository;

        static ResourceDictionary mystyles;
        static ResourceDictionary themeBlue;
        static ResourceDictionary themeGray;

        /// <summary>
        /// XAML text snapshots filled by PreLoadResources and parsed again on each clone call.
        /// </summary>
        static string xmlExpander;
        static string xmlIsActive;
        
        static string xmlArrowUpWhite;
        static string xmlArrowLeftWhite;
        static string xmlArrowRightWhite;
        static string xmlArrowDownWhite;

        /// <summary>
        /// Looks the key up in the application-level resources, merged dictionaries included. A
        /// missing key gives null.
        /// </summary>
        public static object Resource(string recurso)
        {
            return (System.Windows.Application.Current.Resources[recurso]);
        }

        /// <summary>
        /// Deep-copies an element by writing it to XAML and reading it back. A WPF element can have
        /// only one logical parent, so the copy can appear somewhere else. Only what XamlWriter
        /// serializes survives the round trip.
        /// </summary>
        public static UIElement ResourceClone(UIElement orig)
        {
            if (orig == null)
                return null;
            string xmlString = System.Windows.Markup.XamlWriter.Save(orig);
            System.IO.StringReader stringReader = new System.IO.StringReader(xmlString);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
            return ((UIElement)System.Windows.Markup.XamlReader.Load(xmlReader));
        }

        /// <summary>
        /// Parses the cached string, so only the XamlReader step runs per call. The same pattern
        /// applies to the five methods below.
        /// </summary>
        public static UIElement ResourceExpanderClone()
        {
            System.IO.StringReader stringReader = new System.IO.StringReader(xmlExpander);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
            return ((UIElement)System.Windows.Markup.XamlReader.Load(xmlReader));
        }

        public static UIElement ResourceIsActiveClone()
        {
            System.IO.StringReader stringReader = new System.IO.StringReader(xmlIsActive);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
            return ((UIElement)System.Windows.Markup.XamlReader.Load(xmlReader));
        }

        public static UIElement ResourceArrowUpWhite()
        {
            System.IO.StringReader stringReader = new System.IO.StringReader(xmlArrowUpWhite);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
            return ((UIElement)System.Windows.Markup.XamlReader.Load(xmlReader));
        }

        public static UIElement ResourceArrowDownWhite()
        {
            System.IO.StringReader stringReader = new System.IO.StringReader(xmlArrowDownWhite);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
            return ((UIElement)System.Windows.Markup.XamlReader.Load(xmlReader));
        }

        public static UIElement ResourceArrowLeftWhite()
        {
            System.IO.StringReader stringReader = new System.IO.StringReader(xmlArrowLeftWhite);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
            return ((UIElement)System.Windows.Markup.XamlReader.Load(xmlReader));
        }

        public static UIElement ResourceArrowRightWhite()
        {
            System.IO.StringReader stringReader = new System.IO.StringReader(xmlArrowRightWhite);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
            return ((UIElement)System.Windows.Markup.XamlReader.Load(xmlReader));
        }

        public static void Initialize()
        {
            // This is the live merged collection, so each Add takes effect at once. On duplicate
            // keys, dictionaries added later take precedence over earlier ones, so the library
            // dictionaries override Aero.
            Collection<ResourceDictionary> systemResourceDicts = System.Windows.Application.Current.Resources.MergedDictionaries;

            mystyles = (System.Windows.Application.LoadComponent(new System.Uri("/PresentationFramework.Aero;component/themes/aero.normalcolor.xaml", System.UriKind.Relative)) as ResourceDictionary);
            // The dictionary found under the name "theme" is dropped so that the Aero dictionary
            // takes its place.
            ResourceDictionary defaultTheme =
                (System.Windows.Application.Current.Resources.FindName("theme") as ResourceDictionary);
            systemResourceDicts.Remove(defaultTheme);
            systemResourceDicts.Add(mystyles);

            // Each library dictionary is loaded by pack URI from the pellaVo.WPF.Dictionary
            // assembly and appended after Aero.
            myresourcedictionary = System.Windows.Application.LoadComponent(new System.Uri("/pellaVo.WPF.Dictionary;component/generic.xaml", System.UriKind.Relative)) as ResourceDictionary;
            systemResourceDicts.Add(myresourcedictionary);

            myexpandersdictionary = System.Windows.Application.LoadComponent(new System.Uri("/pellaVo.WPF.Dictionary;component/gsExpanders.xaml", System.UriKind.Relative)) as ResourceDictionary;
            systemResourceDicts.Add(myexpandersdictionary);

            mywaitingdictionary = System.Windows.Application.LoadComponent(new System.Uri("/pellaVo.WPF.Dictionary;component/gsWaiting.xaml", System.UriKind.Relative)) as ResourceDictionary;
            systemResourceDicts.Add(mywaitingdictionary);

            mygriddictionary = System.Windows.Application.LoadComponent(new System.Uri("/pellaVo.WPF.Dictionary;component/gsGrid.xaml", System.UriKind.Relative)) as ResourceDictionary;
            systemResourceDicts.Add(mygriddictionary);

            mygridviewdictionary = System.Windows.Application.LoadComponent(new System.Uri("/pellaVo.WPF.Dictionary;component/gsGridview.xaml", System.UriKind.Relative)) as ResourceDictionary;
            systemResourceDicts.Add(mygridviewdictionary);

            myPathRepository = System.Windows.Application.LoadComponent(new System.Uri("/pellaVo.WPF.Dictionary;component/gsPathRepository.xaml", System.UriKind.Relative)) as ResourceDictionary;
            systemResourceDicts.Add(myPathRepository);

            // Must come after the merges, because Resource reads the keys from the merged
            // dictionaries.
            PreLoadResources();
        }

        static void PreLoadResources()
        {
            // Each key must resolve to a Viewbox, or Initialize fails at this point.
            xmlExpander = System.Windows.Markup.XamlWriter.Save((System.Windows.Controls.Viewbox)Resource("ExpanderViewBox"));
            xmlIsActive = System.Windows.Markup.XamlWriter.Save((System.Windows.Controls.Viewbox)Resource("IsActive"));

            xmlArrowUpWhite = System.Windows.Markup.XamlWriter.Save((System.Windows.Controls.Viewbox)Resource("ArrowUpWhite"));
            xmlArrowLeftWhite = System.Windows.Markup.XamlWriter.Save((System.Windows.Controls.Viewbox)Resource("ArrowLeftWhite"));
            xmlArrowRightWhite = System.Windows.Markup.XamlWriter.Save((System.Windows.Controls.Viewbox)Resource("ArrowRightWhite"));
            xmlArrowDownWhite = System.Windows.Markup.XamlWriter.Save((System.Windows.Controls.Viewbox)Resource("ArrowDownWhite"));

        }
    }
}
