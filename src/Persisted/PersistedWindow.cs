/*
 * Saves and restores a form's location, size and window state between runs, in the user's isolated
 * storage for the assembly. Prepare registers the form with an identifier, hooks its closing
 * events, then loads any saved state at once. On closing, unless minimized, the state is written
 * as XML to a file named after the form's type and the identifier. On closed, the registration is
 * dropped. A missing or unreadable file leaves the form as it is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using System.IO;
using System.Xml.Serialization;

namespace Lorlatra.Windows.Forms.Persisted
{
    public static class PersistedWindow
    {
        /// <summary>
        /// Maps each prepared, still-open form to its identifier; preparing the same form twice
        /// while registered makes Add throw.
        /// </summary>
        static Dictionary<Form, string> _persistedWindows = new Dictionary<Form, string>();

        public static void Prepare(Form form, string identifier)
        {
            _persistedWindows.Add(form, identifier);
            // Manual start position stops the framework from choosing its own location over the
            // restored one.
            form.StartPosition = FormStartPosition.Manual;
            form.FormClosing += form_FormClosing;
            form.FormClosed += form_FormClosed;

            LoadPersistanceInfo(form, identifier);
        }

        static void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            var form = sender as Form;
            if (form == null)
                return;

            // Dropping the entry keeps the static dictionary from holding closed forms.
            _persistedWindows.Remove(form);
        }

        static void form_FormClosing(object sender, FormClosingEventArgs e)
        {
            var form = sender as Form;
            if (form == null)
                return;
            // A minimized form is not saved, so its previous file stays.
            if (form.WindowState == FormWindowState.Minimized)
                return;
            // Closing runs before Closed, so the form's entry is still present here.
            SavePersistanceInfo(form, _persistedWindows[form]);
        }

        static void SavePersistanceInfo(Form form, string identifier)
        {
            // Type Sample.MainForm with identifier "main" gives the file "Sample.MainForm.main",
            // so one form type can keep several saved states.
            var fileName = form.GetType().ToString() + "." + identifier;
            var iStorageFile = IsolatedStorageFile.GetUserStoreForAssembly();
            try
            {
                // Create overwrites any earlier file for the same name.
                using (var iStorageStream = new IsolatedStorageFileStream(fileName , FileMode.Create, iStorageFile))
                {
                    var serializer = new XmlSerializer(typeof(PersistanceInfo));
                    serializer.Serialize(iStorageStream, PersistanceInfo.FromForm(form));
                }
            }
            catch (IOException)
            { }
            catch (InvalidOperationException)
            { }
            finally
            {
                // The store is closed in finally, whether saving succeeded or an exception was
                // caught.
                iStorageFile.Close();
            }
        }

        static void LoadPersistanceInfo(Form form, string identifier)
        {
            var fileName = form.GetType().ToString() + "." + identifier;
            var iStorageFile = IsolatedStorageFile.GetUserStoreForAssembly();
            try
            {
                // Open needs an existing file; a missing one lands in the FileNotFoundException
                // handler below and the form keeps its state.
                using (var iStorageStream = new IsolatedStorageFileStream(fileName, FileMode.Open, iStorageFile))
                {
                    var deserializer = new XmlSerializer(typeof(PersistanceInfo));
                    // Malformed XML makes Deserialize throw InvalidOperationException, which is
                    // caught; a null result skips applying.
                    var persistanceInfo = deserializer.Deserialize(iStorageStream) as PersistanceInfo;
                    if (persistanceInfo != null)
                        persistanceInfo.ToForm(form);
                }
            }
            catch (FileNotFoundException)
            { }
            catch (InvalidOperationException)
            { }
            finally
            {
                iStorageFile.Close();
            }
        }
    }

    /// <summary>
    /// Serializable snapshot of a form's bounds and window state.
    /// </summary>
    public class PersistanceInfo
    {
        Point _location;
        public Point Location
        {
            get { return _location; }
            set { _location = value; }
        }

        Size _size;
        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }

        FormWindowState _windowState;
        public FormWindowState WindowState
        {
            get { return _windowState; }
            set { _windowState = value; }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor and the public read/write
        /// properties.
        /// </summary>
        public PersistanceInfo()
        {

        }

        private PersistanceInfo(Point location, Size size, FormWindowState windowState)
        {
            this._location = location;
            this._size = size;
            this._windowState = windowState;
        }

        public static PersistanceInfo FromForm(Form form)
        {
            // A maximized form keeps its normal bounds in RestoreBounds.
            var bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            // A maximized form with normal bounds (100, 80, 800, 600) is saved as location (100,
            // 80), size 800 by 600, state Maximized.
            return new PersistanceInfo(bounds.Location, bounds.Size, form.WindowState);
        }

        public void ToForm(Form form)
        {
            form.Location = this._location;
            form.Size = this._size;
            // The state is set last, so location and size fill the normal bounds before the form
            // is maximized or minimized.
            form.WindowState = this._windowState;
        }
    }
}
