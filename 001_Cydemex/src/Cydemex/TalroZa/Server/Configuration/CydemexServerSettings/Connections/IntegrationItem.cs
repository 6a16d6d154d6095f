/*
 * Holds one integration's settings as four strings: an ID list, an assembly path, an assembly name
 * and a control name, each exposed as an editable property with display metadata for a property
 * grid. ContainsIntegrationID reads the ID string as a semicolon-separated list and checks one ID
 * against it. Clone builds a new item from the same four values, and ClassID supplies the fixed
 * identifier that ConfigurationItemSetting requires.
 */
using System;

using Cydemex.TalroZa.Utilities;
using Cydemex.TalroZa.Server.Common;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    public class IntegrationItem : ConfigurationItemSetting
    {
        #region Fields

        private string assemblyPath_Field;
        private string assemblyField;
        private string controlField;
        /// <summary>
        /// May hold several IDs separated by ';'. ContainsIntegrationID splits this string on every
        /// call, so it must not be null when that method runs.
        /// </summary>
        private string idField;

        #endregion

        #region Constructors

        public IntegrationItem(string integrationID, string assemblyPath, string assembly, string control)
        {
            idField = integrationID;
            assemblyPath_Field = assemblyPath;
            this.assemblyField = assembly;
            controlField = control;
        }

        /// <summary>
        /// Starts every field as an empty string, so ContainsIntegrationID can split the ID field
        /// of a freshly created item without a null check.
        /// </summary>
        public IntegrationItem()
            : this(string.Empty, string.Empty, string.Empty, string.Empty)
        {

        }
        #endregion

        #region Properties

        [Description("Sökväg till assembly. Blankt innebär %PSROOT%")]
        [DisplayName("Sökväg")]
        [Category("Specifikation")]
        public string AssemblyPath
        {
            get { return assemblyPath_Field; }
            set { assemblyPath_Field = value; }
        }

        [Description("Assembly som integrationen ligger i.")]
        [DisplayName("Assembly")]
        [Category("Specifikation")]
        public string Assembly
        {
            get { return assemblyField; }
            set { assemblyField = value; }
        }

        [Description("Den kontroll som finns i assemblyn som ska visas vid integrationen.")]
        [DisplayName("Kontroll")]
        [Category("Specifikation")]
        public string Control
        {
            get { return controlField; }
            set { controlField = value; }
        }

        [Category("Id begrepp")]
        [Description("Id för integrationen, information om vilka id som finns ges av utv-avdelningen. Fältet kan ange flera id:n, separerade med semikolon (;)")]
        [DisplayName("Integrations ID")]
        public string IntegrationID
        {
            get { return idField; }
            set { idField = value; }
        }

        public bool ContainsIntegrationID(string intgrationID)
        {
            // Split keeps surrounding spaces and empty entries. "A1;b2" queried with "B2" splits
            // into "A1" and "b2" and matches, because the comparison ignores case. "A1; b2" splits
            // into "A1" and " b2", so "b2" does not match. An empty ID field splits into one empty
            // entry, which matches an empty query.
            foreach (string id in idField.Split(';'))
            {
                if (String.Compare(id, intgrationID, true) == 0)
                    return true;
            }
            return false;
        }

        #endregion

        #region Methods

        public IntegrationItem Clone()
        {
            return new IntegrationItem(idField, assemblyPath_Field, assemblyField, controlField);
        }
        #endregion

        #region ConfigurationItemSetting Members

        public override Guid ClassID
        {
            get { return new Guid("{D63FD3C9-5383-46B2-B980-0C240CD60584}"); }
        }

        #endregion
    }
    
}
