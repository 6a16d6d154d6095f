/*
 * Checks that the configuration assembly's converters and editors work through the TypeDescriptor
 * machinery that a property grid uses. It verifies that converter and editor attributes resolve to
 * instances of the named types, that converters render settings objects as summary text, and that
 * typed text is parsed back or refused. The nested Context pairs an owning object with one of its
 * PropertyDescriptors. Its Text and Parse go through that property's converter with the Context
 * itself as the ITypeDescriptorContext, as the grid would call them. The first test collects every
 * mismatch in a list and asserts the list is empty at the end, so a single run reports all broken
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Cydemex.TalroZa.Server.Configuration;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.Drift;
using Cydemex.TalroZa.Server.Configuration.RekrytSettings;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class PropertyGridTests
    {
        [Fact]
        public void EveryNamedConverterAndEditorResolvesToTheNamedType()
        {
            // DateTime properties get Mono's DateTimeEditor, whose constructor builds a control.
            WinForms.RequireDisplay();
            var faults = new List<string>();
            int named = 0;
            // Open generic type definitions and any type whose name contains '<' are left out.
            // Every other type in the assembly is described.
            foreach (Type type in typeof(ConfigurationBase).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains("<")))
            {
                // Each type is checked inside its own try, so an exception from creating one
                // type's converter or editor becomes an entry in faults instead of ending the
                // loop.
                try
                {
                    // Only the first TypeConverterAttribute on the type is compared, inherited
                    // ones included, since TypeDescriptor.GetConverter yields a single converter.
                    var converter = (TypeConverterAttribute)type.GetCustomAttributes(typeof(TypeConverterAttribute), true).FirstOrDefault();
                    if (converter != null)
                        Check(type.FullName, converter.ConverterTypeName, TypeDescriptor.GetConverter(type));
                    // Each EditorAttribute on the type is compared with the editor TypeDescriptor
                    // returns for the UITypeEditor base type.
                    foreach (EditorAttribute editor in type.GetCustomAttributes(typeof(EditorAttribute), true))
                        Check(type.FullName, editor.EditorTypeName, TypeDescriptor.GetEditor(type, typeof(UITypeEditor)));
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(type))
                    {
                        string where = type.FullName + "." + property.Name;
                        // Indexing an AttributeCollection by attribute type returns that
                        // attribute's default when none is declared. For TypeConverterAttribute
                        // the default has an empty ConverterTypeName, so the Length check below
                        // skips properties without an explicit converter.
                        var propertyConverter = (TypeConverterAttribute)property.Attributes[typeof(TypeConverterAttribute)];
                        // The converter and the editor are read for every property, even those
                        // with no named attribute, so a constructor that throws still lands in
                        // faults.
                        TypeConverter converterInstance = property.Converter;
                        if (propertyConverter.ConverterTypeName.Length > 0)
                            Check(where, propertyConverter.ConverterTypeName, converterInstance);
                        object editorInstance = property.GetEditor(typeof(UITypeEditor));
                        // Only an EditorAttribute whose base type name loads as UITypeEditor is
                        // compared. A name Type.GetType cannot load gives null and never matches.
                        EditorAttribute propertyEditor = property.Attributes.OfType<EditorAttribute>().FirstOrDefault(a => Type.GetType(a.EditorBaseTypeName) == typeof(UITypeEditor));
                        if (propertyEditor != null)
                            Check(where, propertyEditor.EditorTypeName, editorInstance);
                    }
                }
                catch (Exception e)
                {
                    faults.Add(type.FullName + ": " + e.GetBaseException().Message);
                }
            }
            Assert.Empty(faults);
            // The settings classes name 36 converters and editors; more are reached through property types.
            Assert.True(named >= 36, named + " named types checked");

            // Shared by the type-level and property-level checks. It counts every named type, then
            // records a fault when the name does not load, no instance was produced, or the
            // instance's runtime type differs from the named type exactly. A subclass of the named
            // type counts as a fault.
            void Check(string where, string typeName, object instance)
            {
                named++;
                Type expected = Type.GetType(typeName);
                if (expected == null || instance == null || instance.GetType() != expected)
                    faults.Add(where + ": " + typeName + " gave " + (instance == null ? "null" : instance.GetType().FullName));
            }
        }

        [Fact]
        public void TheConvertersShowTheSettingsAsTheirSummaries()
        {
            // Only ServerAddress is set, so the 25 in the expected summary is the Email port's
            // default value.
            var management = new ManagementSettings();
            management.Email.ServerAddress = "smtp.cydemex.se";
            management.Email.Authentication = new AuthenticationSettings { User = "posten", Password = "hemligt" };
            Assert.Equal("Server: smtp.cydemex.se, Port: 25", new Context(management, "Email").Text);
            // The password is masked with one asterisk per character: seven for the
            // seven-character password here, and four for the four-character password below.
            Assert.Equal("Användare:posten, Lösenord:*******", new Context(management.Email, "Authentication").Text);

            var connection = new ConnectionSettings();
            connection.IntegrationAuthentication = new IntegrationAuthenticationSettings { User = "integration", Password = "abc1" };
            Assert.Equal("Användare:integration, Lösenord:****", new Context(connection, "IntegrationAuthentication").Text);
            // Collections summarise as a count, so two added items give "Antal: 2".
            connection.IntegrationItems.Add(new IntegrationItem("lön", "", "Lon.dll", "LonControl"));
            connection.IntegrationItems.Add(new IntegrationItem("tid", "", "Tid.dll", "TidControl"));
            Assert.Equal("Antal: 2", new Context(connection, "IntegrationItems").Text);

            var path = new ProgramPath("/opt/talroza/TalroZa.exe", new Version(5, 2), "Lön");
            path.AnslutningsStyrning.Add(new AnslutningsStyrningItem("Lön"));
            Assert.Equal("Antal: 1", new Context(path, "AnslutningsStyrning").Text);

            // The ContentSettings summary joins Title and ComboBoxEmptyText with a bare comma.
            // MenuItems shows fixed text whatever items it holds.
            var content = new ContentSettings { Title = "Lediga jobb", ComboBoxEmptyText = "Ej valt", MenuItems = new[] { new TopMenuItem("Hem", "http://cydemex.se/") } };
            Assert.Equal("Lediga jobb,Ej valt", new Context(new RekrytSettings { ContentSettings = content }, "ContentSettings").Text);
            Assert.Equal("Rubriker i menyn...", new Context(content, "MenuItems").Text);
            Assert.Equal("Rubrik=Hem, Länk=http://cydemex.se/", TypeDescriptor.GetConverter(typeof(TopMenuItem)).ConvertToString(content.MenuItems[0]));

            // The TechnicalSettings summary joins CacheTimeout and each URL with a comma and a
            // space.
            var technical = new TechnicalSettings { CacheTimeout = 30, WebservicesURLs = new[] { "http://a/ws", "http://b/ws" } };
            Assert.Equal("30, http://a/ws, http://b/ws", new Context(new RekrytSettings { TechnicalSettings = technical }, "TechnicalSettings").Text);

            // The read-only summaries: a ConfigurationBase gives its ToSummaryText, anything else its type name.
            var security = new Context(management, "SecuritySettings");
            Assert.Equal("", security.Text);
            // CanConvertFrom(string) returning false makes the grid show the value read-only,
            // while GetPropertiesSupported returning true lets the user expand it.
            Assert.False(security.Property.Converter.CanConvertFrom(security, typeof(string)));
            Assert.True(security.Property.Converter.GetPropertiesSupported(security));
            // The expected text is the namespace-qualified FullName, not the short type name.
            Assert.Equal(typeof(SchedulerTaskSettings).FullName, new Context(new SchedulerSettings(), "SchedulerTaskSettings").Text);
        }

        [Fact]
        public void TypedTextIsReadBackWhereTheConverterClaimsIt()
        {
            var menu = new[] { new TopMenuItem("Hem", "http://cydemex.se/") };
            var rekryt = new RekrytSettings { ContentSettings = new ContentSettings { MenuItems = menu } };

            // The two comma-separated parts become Title and ComboBoxEmptyText. The Same assertion
            // shows that MenuItems is carried over from the current value, reached through the
            // context's instance, since the text holds no menu items.
            var content = (ContentSettings)new Context(rekryt, "ContentSettings").Parse("Lediga jobb,Ej valt");
            Assert.Equal("Lediga jobb", content.Title);
            Assert.Equal("Ej valt", content.ComboBoxEmptyText);
            Assert.Same(menu, content.MenuItems);

            // The first part becomes CacheTimeout 60, and spaces around each URL are trimmed
            // before storing.
            var technical = (TechnicalSettings)new Context(rekryt, "TechnicalSettings").Parse("60, http://a/ws , http://b/ws");
            Assert.Equal(60, technical.CacheTimeout);
            Assert.Equal(new[] { "http://a/ws", "http://b/ws" }, technical.WebservicesURLs);

            var item = (TopMenuItem)TypeDescriptor.GetConverter(typeof(TopMenuItem)).ConvertFromString("Rubrik=Kontakt, Länk=http://cydemex.se/kontakt");
            Assert.Equal("Kontakt", item.DisplayName);
            Assert.Equal("http://cydemex.se/kontakt", item.Link);
            var menuConverter = TypeDescriptor.GetConverter(typeof(TopMenuItem));
            // The link contains '=' and '?', and it survives the round trip through
            // ConvertToString and ConvertFromString, so the parser does not split the link at its
            // own '='.
            var search = (TopMenuItem)menuConverter.ConvertFromString(menuConverter.ConvertToString(new TopMenuItem("Sök", "http://cydemex.se/sok.aspx?typ=jobb")));
            Assert.Equal("http://cydemex.se/sok.aspx?typ=jobb", search.Link);

            // A time of day typed into the scheduler window, on a property that offers no editor.
            var window = new TidAnalysSchedulerTaskTimeRestriction();
            var start = new Context(window, "StartTime");
            Assert.Equal("00:01", start.Text);
            // A parsed time lands on today's date: "07:30" becomes DateTime.Today plus 7 hours 30
            // minutes.
            Assert.Equal(DateTime.Today.AddHours(7).AddMinutes(30), start.Parse("07:30"));
            // Edit style None means the grid offers no drop-down or dialog button for this
            // property, only typing.
            Assert.Equal(UITypeEditorEditStyle.None, ((UITypeEditor)start.Property.GetEditor(typeof(UITypeEditor))).GetEditStyle(start));
            window.EndTime = DateTime.Today.AddHours(8);
            window.StartTime = DateTime.Today.AddHours(7);
            // With EndTime at 08:00, a 09:00 start is refused and StartTime stays at 07:00.
            // ThrowsAny is used because a setter's exception reached through the descriptor can
            // arrive wrapped in TargetInvocationException.
            Assert.ThrowsAny<Exception>(() => start.Property.SetValue(window, DateTime.Today.AddHours(9)));
            Assert.Equal(DateTime.Today.AddHours(7), window.StartTime);

            // Text the converters cannot read is refused, so the grid keeps the old value.
            Assert.ThrowsAny<Exception>(() => new Context(rekryt, "ContentSettings").Parse("Bara en titel"));
            // A first part that is not a number cannot become CacheTimeout, so the whole parse
            // fails.
            Assert.ThrowsAny<Exception>(() => new Context(rekryt, "TechnicalSettings").Parse("en minut, http://a/ws"));
            Assert.ThrowsAny<Exception>(() => start.Parse("halv åtta"));
        }

        /// <summary>
        /// What the property grid hands a converter: the object that owns the property and the
        /// property itself.
        /// </summary>
        internal sealed class Context : ITypeDescriptorContext
        {
            /// <summary>
            /// The property is looked up by name among the instance's descriptors. An unknown name
            /// gives null, and Text or Parse would then fail.
            /// </summary>
            public Context(object instance, string property)
            {
                Instance = instance;
                Property = TypeDescriptor.GetProperties(instance)[property];
            }

            public object Instance { get; }
            public PropertyDescriptor Property { get; }
            public PropertyDescriptor PropertyDescriptor => Property;
            /// <summary>
            /// No container or services are offered and change notifications do nothing.
            /// OnComponentChanging returns true, so a converter is always allowed to proceed.
            /// </summary>
            public IContainer Container => null;
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;

            /// <summary>
            /// Passing this Context lets converters that consult Instance or PropertyDescriptor
            /// behave as they do inside the grid.
            /// </summary>
            public string Text => Property.Converter.ConvertToString(this, Property.GetValue(Instance));
            public object Parse(string text) => Property.Converter.ConvertFromString(this, text);
        }
    }
}
