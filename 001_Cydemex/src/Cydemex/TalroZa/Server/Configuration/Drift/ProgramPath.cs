/*
 * Describes one program entry that is edited in a property grid. It holds the executable path, a
 * display name, the required database version and a list of AnslutningsStyrning items. The setters
 * of ApplicationPath and DatabaseVersion raise events, so a listener can react to a new path or to
 * a rejected version string. The getters turn null into empty strings, so the grid and ToString
 * still get text after the XML constructor leaves fields unset.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.Drift
{
    [Serializable]
    public class ProgramPath
    {
        private string _applicationPath;
        private string _name;
        /// <summary>
        /// The value is kept as a Version, and the DatabaseVersion string property converts to and
        /// from it.
        /// </summary>
        private Version _databaseVersion;
        public delegate void ApplicationPathSetDelegate(object o, string path);
        /// <summary>
        /// The list starts empty, so even an object built by the XML constructor has a list for the
        /// grid to expand.
        /// </summary>
        private AnslutningsStyrningItems _items = new AnslutningsStyrningItems();
        public delegate void DatabaseVersionErrorDelegate(string version);

        #region public
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ProgramPath(string applicationPath, Version databaseVersion, string comment)
        {
            // The path is set through the property. No handler can be attached yet during
            // construction, so ApplicationPathChanged does not fire here.
            ApplicationPath = applicationPath;
            // The value goes through the validating setter. Example: new Version(1, 2) turns into
            // "1.2", which fails the four-part pattern, so the field stays null.
            DatabaseVersion = databaseVersion.ToString();
            Name = comment;
        }

        public ProgramPath(string defaultName)
        {
            _databaseVersion = new Version(0, 0, 0, 0);
            Name = defaultName;
        }

        /// <summary>
        /// Konstruktor för Xml-konvertering.
        /// </summary>
        public ProgramPath()
        {
        }

        [DisplayName("Anslutningsstyrningsuppgifter")]
        [Category("Övrigt")]
        [Browsable(true)]
        [Description("Inställningar för anslutningsstyrningarna.")]
        public AnslutningsStyrningItems AnslutningsStyrning { get {return _items;} set {_items=value;} }

        /// <summary>
        /// Väg till del i arbetsfolder som programmet finns.
        /// </summary>
        [Browsable(true)]
        [Editor(typeof(TalroZaCustomFileNameEditor), typeof(UITypeEditor))]
        [DisplayName("Sökväg till TalroZa.exe")]
        [Description("Ange TalroZa.exe för denna version.")]
        [Category("Sökväg")]
        public string ApplicationPath
        {
            get
            {
                if (_applicationPath == null)
                    return "";
                else
                    return _applicationPath;
            }
            set
            {
                _applicationPath = value;
                // Setting the path to null or "" stores the value but raises no event.
                if (!string.IsNullOrEmpty(value) && ApplicationPathChanged != null)
                    ApplicationPathChanged(this, value);
            }
        }

        /// <summary>
        /// Namn, för hur applikationen skall visas.
        /// </summary>
        [DisplayName("Namn")]
        [Category("Övrigt")]
        [Browsable(true)]
        public string Name { 
            get
            {
                // Null or empty gives "". Otherwise surrounding whitespace is trimmed on read,
                // while the stored value keeps it.
                if (string.IsNullOrEmpty(_name))
                    return "";
                else
                    return _name.Trim();
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Databasversionen som skall finnas för att kunna uppdatera med den här programvaran.
        /// </summary>
        [DisplayName("Databasversion")]
        [Category("Databasversion")]
        [Browsable(true)]
        public string DatabaseVersion
        {
            get
            {
                if (_databaseVersion == null)
                    return "";
                else
                    return _databaseVersion.ToString();
            }
            set
            {
                Regex r = new Regex("^(\\d+)(\\.\\d+)(\\.\\d+)(\\.\\d+)$");
                //exempel 
                // 1.2.3.4
                if (!r.IsMatch(value))
                {
                    if (DatabaseVersionError != null)
                        DatabaseVersionError(value);
                    // When a string is rejected, the previous version stays as it was.
                    return;
                }
                _databaseVersion = new Version(value);
            }
        }

        public event ApplicationPathSetDelegate ApplicationPathChanged;
        public event DatabaseVersionErrorDelegate DatabaseVersionError;

        #endregion

        public override string ToString()
        {
            // This is the label in lists, so an entry without a name shows as empty text.
            return Name;
        }
    }
}
