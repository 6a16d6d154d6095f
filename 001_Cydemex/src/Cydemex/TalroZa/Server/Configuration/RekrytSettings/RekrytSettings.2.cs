/*
 * Holds content and technical settings for CydemexRekryt: page title, the text shown for an unset
 * multi-choice field, top menu entries, header, footer and logo switches, web service addresses
 * and cache lifetime. The DisplayName and Description attributes feed a property grid, and
 * TypeConverter attributes plug in editors for the menu array and its items. Each type is
 * Serializable and has a parameterless constructor, so the set can be stored with XML
 * serialization. WellFormedWebServicesURLs is computed from WebservicesURLs on every read and is
 * kept out of both the XML and the grid.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Cydemex.TalroZa.Server.Configuration.RekrytSettings
{

    /// <summary>
    /// Presentation settings. The three Show flags start as true, so an instance that is created or
    /// deserialized without those values renders the header, footer and logo.
    /// </summary>
    [global::System.Serializable]
    public class ContentSettings
    {
        string title;
        [DisplayName("Titel"), Description("Anger vilken HTML-titel som används i CydemexRekryt.")]
        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        /// <summary>
        /// Starts as null until set. The description promises an empty string as the default, so
        /// any such default has to come from wherever this object is filled.
        /// </summary>
        string comboBoxEmptyText;
        [DisplayName("Ej vald-text i flerval"), Description("Flervals fält har vid ny ansökan inga värden valda. I denna ruta kan du ange hur denna avsaknad av val ska visas för användaren. Som standard används tomsträng, men ett annat exempel är \"Ej valt\"")]
        public string ComboBoxEmptyText
        {
            get { return comboBoxEmptyText; }
            set { comboBoxEmptyText = value; }
        }

        TopMenuItem[] menuItems;
        /// <summary>
        /// The converter named here governs how the whole array is shown and edited in the property
        /// grid. Each element's own editing goes through TopMenuItemConverter on the TopMenuItem
        /// class.
        /// </summary>
        [DisplayName("Menyval"), Description("Tryck på prickeknappen för att redigera möjliga menyval."), TypeConverter(typeof(TopMenuItemsConverter))]
        public TopMenuItem[] MenuItems
        {
            get { return this.menuItems; }
            set { this.menuItems = value; }
        }

        bool showHeader = true;
        [DisplayName("Visa sidhuvud"), Description("Anger om sidhuvudet, exklusive ikonen, ska genereras eller ej.")]
        public bool ShowHeader
        {
            get { return showHeader; }
            set { showHeader = value; }
        }

        bool showFooter = true;
        [DisplayName("Visa sidfot"), Description("Anger om sidfoten ska genereras eller ej.")]
        public bool ShowFooter
        {
            get { return showFooter; }
            set { showFooter = value; }
        }

        bool showLogo = true;
        [DisplayName("Visa logotyp"), Description("Anger om logotypen i sidhuvudet ska genereras eller ej.")]
        public bool ShowLogo
        {
            get { return showLogo; }
            set { showLogo = value; }
        }
    }

    /// <summary>
    /// One top menu entry, a visible caption paired with a link. Neither value is checked for null
    /// or format.
    /// </summary>
    [global::System.Serializable, TypeConverter(typeof(TopMenuItemConverter))]
    public class TopMenuItem
    {
        string displayName;
        string link;

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public string Link
        {
            get { return link; }
            set { link = value; }
        }

        public TopMenuItem(string DisplayName, string Link)
        {
            this.DisplayName = DisplayName;
            this.Link = Link;
        }

        /// <summary>
        /// Kept empty for XML serialization, which creates instances through a parameterless
        /// constructor and then sets DisplayName and Link.
        /// </summary>
        public TopMenuItem()
        {

        }
    }

    [global::System.Serializable]
    public class TechnicalSettings
    {
        string[] webservicesURLs;
        [DisplayName("Sökvägar till CydemexRekrytWebServices"), Description("Ange en/flera url:r som pekar ut var CydemexRekrytWebServices är installerat.")]
        public string[] WebservicesURLs
        {
            get { return this.webservicesURLs; }
            set { this.webservicesURLs = value; }
        }

        /// <summary>
        /// XmlIgnore keeps this derived value out of the stored XML, and Browsable(false) hides it
        /// in the grid. Only WebservicesURLs is persisted and edited.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public string[] WellFormedWebServicesURLs
        {
            get
            {
                // A null list gives null rather than an empty array, so callers must test for
                // null.
                if (WebservicesURLs != null)
                {
                    List<string> array = new List<string>(this.webservicesURLs.Length);
                    foreach (string url in this.webservicesURLs)
                    {
                        string temp = url;
                        if (!temp.EndsWith("/"))
                        {
                            temp += "/";
                        }
                        array.Add(temp);
                    }
                    return array.ToArray();
                }
                return null;
            }
        }

        /// <summary>
        /// Seconds. The field defaults to 0 when nothing is configured.
        /// </summary>
        int cacheTimeout;
        [DisplayName("Cache"), Description("Cache är en mekanism för att mellanlagra data i syfte att snabba upp CydemexRekryt. Ett högt värde på Cache innebär att färre anrop behöver göras mot TalroZa databas. Sidoeffekten är att det finns en fördröjning innan förändringar och nyuppläggningar av ärenden och alias får genomslag. Siffran anger antalet sekunder i fördröjning.")]
        public int CacheTimeout
        {
            get { return this.cacheTimeout; }
            set { this.cacheTimeout = value; }
        }
    }

}
