/*
 * Holds a list of AnslutningsStyrningItem entries and connects it to a property grid. The
 * converter shows the list as an expandable row with a count summary. The collection editor opens
 * a dialog over the list. Both the list and each item can clone themselves. After editing, the
 * editor returns a clone, so the property receives a new list object rather than the instance the
 * dialog changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Cydemex.TalroZa.Server.Configuration.Drift
{
    [Serializable]
    [TypeConverter(typeof(AnslutningsStyrningnItemConverter))]
    [Description("Anslutningsstyrning")]
    [Editor(typeof(AnslutningsStyrningItemsEditor), typeof(UITypeEditor))]
    public class AnslutningsStyrningItems : List<AnslutningsStyrningItem>
    {
        /// <summary>
        /// Deep copy: every item is cloned, so changing an item in the copy leaves the source
        /// untouched. An empty list gives an empty copy.
        /// </summary>
        public AnslutningsStyrningItems Clone()
        {
            var kopia = new AnslutningsStyrningItems();
            foreach (var item in this)
            {
                kopia.Add(item.Clone());
            }
            return kopia;
        }
    }

    [Serializable]
    public class AnslutningsStyrningItem
    {
        private string _name;
        /// <summary>
        /// The parameterless constructor gives an empty name. Serialization and the collection
        /// editor's Add button depend on it to create new items.
        /// </summary>
        public AnslutningsStyrningItem()
            : this(string.Empty)
        {
        }

        public AnslutningsStyrningItem(string namn)
        {
            _name = namn;
        }

        [Description("Anslutningens namn.")]
        [DisplayName("Anslutningsnamn")]
        [Category("Identitet")]
        public string Name { get { return _name; } set { _name = value; } }

        public AnslutningsStyrningItem Clone()
        {
            // Only the name is copied, because it is the item's only state.
            var kopia = new AnslutningsStyrningItem(_name);
            return kopia;
        }

    }



    public class AnslutningsStyrningnItemConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {                
                // The cast expects the converter to sit on AnslutningsStyrningItems, which is
                // where the TypeConverter attribute above places it.
                var list = (AnslutningsStyrningItems) value;
                // Example: a list with three items is shown as "Antal: 3" in the collapsed grid
                // row.
                return string.Format("Antal: {0}", list.Count.ToString());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }


        /// <summary>
        /// The grid edits the expanded list in place; CreateInstance is not overridden, so the grid
        /// must not replace the list with a new instance.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }

    public class AnslutningsStyrningItemsEditor : CollectionEditor
    {
        public AnslutningsStyrningItemsEditor(Type type) : base(type) { }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var item = base.EditValue(context, provider, value);
            return ((AnslutningsStyrningItems)item).Clone();
        }

        protected override string GetDisplayText(object value)
        {
            var item = (AnslutningsStyrningItem) value;
            // This is the label in the editor's member list. The fallback text appears only when
            // Name is null; an empty name is returned as is.
            return item.Name ?? "Anslutningsnamn saknas";
        }
    }


    
}
