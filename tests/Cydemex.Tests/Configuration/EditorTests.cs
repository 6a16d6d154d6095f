/*
 * Checks the UI type editors for program paths, integrations and the token certificate by opening
 * them from a property grid under Mono's Windows Forms. The WinForms helper reaches every Forms
 * type by reflection. Grid places a PropertyGrid on a shown form and opens a property's editor the
 * way the grid does. Answering runs that edit while a Forms timer on the same thread answers each
 * new modal dialog with the next step, then checks that every step ran and collects the dialog
 * titles. The constructor checks for a display and creates a temporary folder, which Dispose
 * deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.Drift;
using Cydemex.TalroZa.Server.Configuration.UI.Editors;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    /// <summary>
    /// The UI type editors open their dialogs under Mono's Windows Forms; a timer on the test's
    /// thread answers each dialog as a user would. They need an X display (Xvfb).
    /// </summary>
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public EditorTests()
        {
            WinForms.RequireDisplay();
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AProgramPathsFileAndConnectionControlAreEditedInThePropertyGrid()
        {
            string exe = Path.Combine(folder, "TalroZa.exe");
            // The file can be empty because the dialog only needs a file with that name to exist
            // before it accepts the choice.
            File.WriteAllText(exe, "");
            var path = new ProgramPath("/opt/talroza/TalroZa.exe", new Version(5, 2), "Lön");
            // The original list is kept so the end of the test can show that the editor returned a
            // new one.
            AnslutningsStyrningItems before = path.AnslutningsStyrning;

            using (var grid = new WinForms.Grid(path))
            {
                Assert.Equal(UITypeEditorEditStyle.Modal, grid.EditStyle("ApplicationPath"));
                string[] titles = WinForms.Answering(() => Assert.True(grid.Edit("ApplicationPath")),
                    dialog =>
                    {
                        // The filter is a single description-and-pattern pair, so only a file
                        // named TalroZa.exe can be picked.
                        Assert.Equal("TalroZa.exe|TalroZa.exe", WinForms.Get(WinForms.CommonDialog(dialog), "Filter"));
                        // The one editable combo box is the dialog's file-name field. Typing the
                        // full path there and clicking Open chooses that file.
                        WinForms.Set(WinForms.Controls(dialog).First(c => WinForms.Is(c, "ComboBox") && WinForms.Get(c, "DropDownStyle").ToString() == "DropDown"), "Text", exe);
                        WinForms.Click(dialog, "Open");
                    });
                Assert.Equal(new[] { "Ange filen TalroZa.exe för vald version" }, titles);
                Assert.Equal(exe, path.ApplicationPath);

                Assert.Equal(UITypeEditorEditStyle.Modal, grid.EditStyle("AnslutningsStyrning"));
                // Clicking Add and then OK in the collection editor leaves one new item with an
                // empty name.
                WinForms.Answering(() => Assert.True(grid.Edit("AnslutningsStyrning")), dialog => { WinForms.Click(dialog, "Add"); WinForms.Click(dialog, "OK"); });
            }
            // A new list comes back, so the grid sets the property.
            Assert.NotSame(before, path.AnslutningsStyrning);
            Assert.Equal("", path.AnslutningsStyrning.Single().Name);
        }

        [Fact]
        public void AConnectionsIntegrationsAreEditedInTheirCollectionEditor()
        {
            var connection = new ConnectionSettings();
            connection.IntegrationItems.Add(new IntegrationItem("lön", "", "Lon.dll", "LonControl"));
            IntegrationItems before = connection.IntegrationItems;

            using (var grid = new WinForms.Grid(connection))
            {
                Assert.Equal(UITypeEditorEditStyle.Modal, grid.EditStyle("IntegrationItems"));
                // Add and then OK append one item after the existing one. Its IntegrationID is
                // empty, as checked below.
                string[] titles = WinForms.Answering(() => Assert.True(grid.Edit("IntegrationItems")), dialog => { WinForms.Click(dialog, "Add"); WinForms.Click(dialog, "OK"); });
                Assert.Single(titles);
            }
            Assert.NotSame(before, connection.IntegrationItems);
            Assert.Equal(new[] { "lön", "" }, connection.IntegrationItems.Select(i => i.IntegrationID));
        }

        [Fact]
        public void TheTokenCertificateIsWrittenIntoTheChosenFolderAndCancelWritesNothing()
        {
            var security = new SecuritySettings();
            string certificate = Path.Combine(folder, "AuthenticationToken.certificate");
            using (var grid = new WinForms.Grid(security))
            {
                Assert.Equal(UITypeEditorEditStyle.Modal, grid.EditStyle("ExporteraAuthenticationTokenCerticicate"));

                // Cancel in the explanation: no folder is asked for.
                string[] cancelled = WinForms.Answering(() => grid.Edit("ExporteraAuthenticationTokenCerticicate"), dialog => WinForms.Click(dialog, "Cancel"));
                Assert.Equal(new[] { "Authentication Token Certifikat export" }, cancelled);

                // Three dialogs in turn: the explanation is confirmed, a folder is chosen, and the
                // last dialog is confirmed.
                string[] titles = WinForms.Answering(() => grid.Edit("ExporteraAuthenticationTokenCerticicate"),
                    dialog => WinForms.Click(dialog, "OK"),
                    dialog => { WinForms.Set(WinForms.CommonDialog(dialog), "SelectedPath", folder); WinForms.Click(dialog, "OK"); },
                    dialog => WinForms.Click(dialog, "OK"));
                Assert.Equal("Browse For Folder", titles[1]);
            }
            // UTF-16 with a byte order mark, holding a 64-byte secret; the property keeps no path.
            byte[] bytes = File.ReadAllBytes(certificate);
            // The bytes FF FE are the UTF-16 little-endian byte order mark, which matches
            // Encoding.Unicode.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, bytes.Take(2).ToArray());
            // The two mark bytes are skipped, and the rest decodes from Base64 to 64 bytes.
            Assert.Equal(64, Convert.FromBase64String(Encoding.Unicode.GetString(bytes, 2, bytes.Length - 2)).Length);
            Assert.Null(security.ExporteraAuthenticationTokenCerticicate);

            // The plain folder editor keeps the old value when its dialog is cancelled.
            var editor = new FolderBrowserDialogEditor();
            object value = null;
            // EditValue is given no context or provider, and the old value "/gammal/mapp" is
            // expected back after Cancel.
            WinForms.Answering(() => value = editor.EditValue(null, null, "/gammal/mapp"), dialog => WinForms.Click(dialog, "Cancel"));
            Assert.Equal("/gammal/mapp", value);
        }
    }

    /// <summary>
    /// Mono's Windows Forms through reflection (the test project references neither
    /// System.Windows.Forms nor System.Design).
    /// </summary>
    internal static class WinForms
    {
        /// <summary>
        /// The assembly is loaded by its full name because the project has no reference to it.
        /// Under Mono this resolves to Mono's Windows Forms.
        /// </summary>
        static readonly Assembly Forms = Assembly.Load("System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        /// <summary>
        /// With throwOnError set, a missing type fails when the class is first used rather than
        /// returning null.
        /// </summary>
        static readonly Type EditorService = Forms.GetType("System.Windows.Forms.Design.IWindowsFormsEditorService", true);

        public static void RequireDisplay()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                Assert.Fail("These tests open Windows Forms dialogs and need an X display, but DISPLAY is not set: run the tests under Xvfb, e.g. `xvfb-run -a dotnet test Cydemex.sln`.");
            // Mono's file dialogs keep their last folder in ~/.mono/mwf_config and spin when that
            // folder no longer exists, as a temporary folder of an earlier run.
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono/mwf_config"));
        }

        /// <summary>
        /// With throwOnError set, an unknown type name throws instead of quietly giving false.
        /// </summary>
        public static bool Is(object o, string typeName) => Forms.GetType("System.Windows.Forms." + typeName, true).IsInstanceOfType(o);

        public static object Get(object o, string property) => Property(o, property).GetValue(o, null);

        public static void Set(object o, string property, object value) => Property(o, property).SetValue(o, value, null);

        static PropertyInfo Property(object o, string name)
        {
            // The lookup walks from the runtime type up through its base types with DeclaredOnly.
            // A property redeclared in a subclass therefore resolves to the most derived one,
            // without the ambiguity a plain GetProperty would meet. An unknown name runs past
            // object, and the loop then throws on a null type.
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null)
                    return p;
            }
        }

        /// <summary>
        /// The overload is chosen by the runtime types of the arguments, so no argument may be
        /// null.
        /// </summary>
        static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(o, args);

        public static IEnumerable<object> Controls(object control) =>
            ((IEnumerable)Get(control, "Controls")).Cast<object>().SelectMany(c => new[] { c }.Concat(Controls(c)));

        public static void Click(object form, string text) =>
            Call(Controls(form).First(c => Is(c, "Button") && (string)Get(c, "Text") == text), "PerformClick");

        /// <summary>The FileDialog or FolderBrowserDialog that an open common-dialog form belongs to.</summary>
        public static object CommonDialog(object form) =>
            form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(form);

        /// <summary>
        /// Runs edit while a timer answers the modal dialogs it opens, in order, one step each, and
        /// returns their titles. A dialog beyond the steps, a failing step or one left open for ten
        /// seconds is closed and fails the test instead of hanging it.
        /// </summary>
        public static string[] Answering(Action edit, params Action<object>[] steps)
        {
            var titles = new List<string>();
            var faults = new List<string>();
            // handled is the dialog last answered, and ticks counts the timer ticks it has stayed
            // open since then.
            object handled = null;
            int ticks = 0;
            object timer = Activator.CreateInstance(Forms.GetType("System.Windows.Forms.Timer", true));
            // A 100 ms interval and the limit of 100 ticks below give the ten-second timeout.
            Set(timer, "Interval", 100);
            // Tick runs on the test's thread while the modal dialog's message loop turns, so a
            // step can act on the dialog directly.
            EventHandler tick = (sender, e) =>
            {
                // Of the visible modal forms, the last one in OpenForms is taken as the newest, so
                // a nested dialog is answered before its owner.
                object form = ((IEnumerable)Forms.GetType("System.Windows.Forms.Application", true).GetProperty("OpenForms").GetValue(null, null))
                    .Cast<object>().LastOrDefault(f => (bool)Get(f, "Visible") && (bool)Get(f, "Modal"));
                if (form == null)
                    return;
                // When the same dialog is still open, the timer waits. After more than 100 ticks
                // it records a fault and closes the dialog so edit can return.
                if (form == handled)
                {
                    if (++ticks > 100)
                    {
                        faults.Add("left open: " + Get(form, "Text"));
                        Call(form, "Close");
                    }
                    return;
                }
                // The title is recorded before the step runs, so a dialog whose step fails is
                // still counted.
                handled = form;
                ticks = 0;
                titles.Add((string)Get(form, "Text"));
                try
                {
                    // A dialog beyond the steps throws here, and the catch below then records it
                    // and closes the dialog.
                    if (titles.Count > steps.Length)
                        throw new InvalidOperationException("unexpected dialog");
                    steps[titles.Count - 1](form);
                }
                catch (Exception ex)
                {
                    // GetBaseException unwraps the TargetInvocationException that reflection calls
                    // add, so the fault shows the real message.
                    faults.Add(titles.Last() + ": " + ex.GetBaseException().Message);
                    Call(form, "Close");
                }
            };
            timer.GetType().GetEvent("Tick").AddEventHandler(timer, tick);
            Call(timer, "Start");
            try
            {
                edit();
            }
            finally
            {
                // The timer is stopped and disposed even when edit throws, so it cannot answer
                // dialogs of a later test.
                Call(timer, "Stop");
                Call(timer, "Dispose");
            }
            // Faults are checked here on the test's own flow rather than inside the timer. The
            // count check also fails an edit that opened fewer dialogs than there are steps.
            Assert.Empty(faults);
            Assert.Equal(steps.Length, titles.Count);
            return titles.ToArray();
        }

        /// <summary>
        /// A property grid on a shown form, editing one object; Edit does what the grid's "..."
        /// button does.
        /// </summary>
        internal sealed class Grid : IDisposable
        {
            readonly object form = Activator.CreateInstance(Forms.GetType("System.Windows.Forms.Form", true));
            readonly object grid = Activator.CreateInstance(Forms.GetType("System.Windows.Forms.PropertyGrid", true));

            public Grid(object selected)
            {
                Call(Get(form, "Controls"), "Add", grid);
                // SelectedObject is set only after the form is shown, so the grid builds its
                // entries on a visible form.
                Call(form, "Show");
                Set(grid, "SelectedObject", selected);
            }

            object Entry(string property)
            {
                // The search climbs from the selected item to the root, then walks every item
                // depth-first. Category items have no PropertyDescriptor, so the null-conditional
                // skips them.
                object root = Get(grid, "SelectedGridItem");
                while (Get(root, "Parent") != null)
                    root = Get(root, "Parent");
                return Items(root).First(i => ((PropertyDescriptor)Get(i, "PropertyDescriptor"))?.Name == property);
            }

            static IEnumerable<object> Items(object item) =>
                ((IEnumerable)Get(item, "GridItems")).Cast<object>().SelectMany(i => new[] { i }.Concat(Items(i)));

            public UITypeEditorEditStyle EditStyle(string property)
            {
                // A grid entry is itself an ITypeDescriptorContext. The editor comes from its
                // descriptor and is asked for its style in that context.
                var context = (ITypeDescriptorContext)Entry(property);
                return ((UITypeEditor)context.PropertyDescriptor.GetEditor(typeof(UITypeEditor))).GetEditStyle(context);
            }

            /// <summary>The grid entry edits its value with the grid's own editor service and sets the result.</summary>
            public bool Edit(string property)
            {
                // The grid's inner view implements IWindowsFormsEditorService. The entry's
                // EditValue uses it to open the editor, and its bool result is what the tests
                // assert.
                object view = Controls(grid).First(c => EditorService.IsInstanceOfType(c));
                object entry = Entry(property);
                return (bool)entry.GetType().GetMethod("EditValue").Invoke(entry, new[] { view });
            }

            public void Dispose()
            {
                // Disposing the form also disposes the grid it contains.
                Call(form, "Close");
                Call(form, "Dispose");
            }
        }
    }
}
