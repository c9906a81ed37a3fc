// Stand-in for the host program ArcMap, which can't be had here. It does ArcMap's part for the
// parts and no more: registers each part's classes by calling their [ComRegisterFunction] methods (as
// ESRIRegAsm would), starts the registered extensions, keeps the one document, makes the registered
// commands, menus, toolbars and dockable windows on demand, and fires the document events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

namespace ArcMap
{
    public class ArcMapApplication : IApplication, IMxApplication
    {
        private readonly Dictionary<Guid, Type> m_classes = new Dictionary<Guid, Type>();
        private readonly Dictionary<string, Type> m_progIDs = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Type, object> m_components = new Dictionary<Type, object>();
        private readonly List<IExtension> m_extensions = new List<IExtension>();
        private readonly MxDocument m_document;
        private CommandItem m_currentTool;

        public ArcMapApplication()
        {
            m_document = new MxDocument(this);
        }

        /// <summary>
        /// The main window, once the program shows one.
        /// </summary>
        public Form MainWindow { get; set; }

        public IDocument Document { get { return m_document; } }
        public MxDocument MxDocument { get { return m_document; } }
        public IList<IExtension> Extensions { get { return m_extensions; } }

        public int hWnd
        {
            get { return MainWindow == null ? 0 : MainWindow.Handle.ToInt32(); }
        }

        /// <summary>
        /// Registers every part in the folder (the assemblies built against the ArcObjects stand-in),
        /// then starts the extensions.
        /// </summary>
        public void Start(string folder)
        {
            foreach (string dll in Directory.GetFiles(folder, "*.dll").OrderBy(f => f, StringComparer.Ordinal))
            {
                Assembly asm;
                try
                {
                    AssemblyName name = AssemblyName.GetAssemblyName(dll);
                    asm = Assembly.Load(name);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                if (asm.GetReferencedAssemblies().Any(n => n.Name == "ArcObjects"))
                    Register(asm);
            }
            StartExtensions();
        }

        /// <summary>
        /// Calls the [ComRegisterFunction] of each class, as ESRIRegAsm does, and records the
        /// classes by CLSID and ProgID.
        /// </summary>
        public void Register(Assembly asm)
        {
            foreach (Type type in asm.GetTypes())
            {
                if (!type.IsClass || type.IsAbstract || type.GetCustomAttributes(typeof(GuidAttribute), false).Length == 0)
                    continue;
                m_classes[type.GUID] = type;
                ProgIdAttribute progID = (ProgIdAttribute)type.GetCustomAttributes(typeof(ProgIdAttribute), false).FirstOrDefault();
                m_progIDs[progID != null ? progID.Value : type.FullName] = type;
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.GetCustomAttributes(typeof(ComRegisterFunctionAttribute), false).Length > 0)
                        m.Invoke(null, new object[] { type });
                }
            }
        }

        /// <summary>
        /// Starts each registered extension with this application and enables the configurable ones,
        /// then makes the registered dockable windows and command bars.
        /// </summary>
        public void StartExtensions()
        {
            foreach (Guid clsid in ComponentCategories.Get("MxExtension"))
            {
                Type type;
                if (!m_classes.TryGetValue(clsid, out type) || m_extensions.Any(e => e.GetType() == type))
                    continue;
                IExtension extension = (IExtension)Activator.CreateInstance(type);
                object initializationData = this;
                extension.Startup(ref initializationData);
                IExtensionConfig config = extension as IExtensionConfig;
                if (config != null)
                    config.State = esriExtensionState.esriESEnabled;
                m_extensions.Add(extension);
            }
            // The dockable windows are made at start too, before the first document, and so are the
            // command bars with the commands on them.
            foreach (Type type in RegisteredIn("MxDockableWindows"))
                GetComponent(type);
            foreach (Type type in RegisteredIn("MxCommandBars"))
                LoadBar(GetComponent(type));
        }

        private void LoadBar(object bar)
        {
            foreach (KeyValuePair<Type, bool> item in BarItems(bar))
                if (!m_components.ContainsKey(item.Key))
                    LoadBar(GetComponent(item.Key));
        }

        /// <summary>
        /// The classes of a menu's or toolbar's items, each with whether a group starts before it;
        /// an item that no registered class carries is skipped, as ArcMap skips it.
        /// </summary>
        public IEnumerable<KeyValuePair<Type, bool>> BarItems(object bar)
        {
            IMenuDef menu = bar as IMenuDef;
            IToolBarDef toolbar = bar as IToolBarDef;
            int count = menu != null ? menu.ItemCount : toolbar != null ? toolbar.ItemCount : 0;
            ItemDef def = new ItemDef();
            for (int i = 0; i < count; i++)
            {
                if (menu != null)
                    menu.GetItemInfo(i, def);
                else
                    toolbar.GetItemInfo(i, def);
                Type type = Resolve(def.ID);
                if (type != null)
                    yield return new KeyValuePair<Type, bool>(type, def.Group);
            }
        }

        public IExtension FindExtensionByCLSID(UID extensionCLSID)
        {
            Type type = Resolve(extensionCLSID.Value.ToString());
            return m_extensions.FirstOrDefault(e => e.GetType() == type);
        }

        /// <summary>
        /// The class that a "{CLSID}" or a ProgID names, or null when no registered class carries it.
        /// </summary>
        public Type Resolve(string id)
        {
            Type type;
            Guid clsid;
            if (id.StartsWith("{") && Guid.TryParse(id, out clsid))
                return m_classes.TryGetValue(clsid, out type) ? type : null;
            return m_progIDs.TryGetValue(id, out type) ? type : null;
        }

        public IEnumerable<Type> RegisteredIn(string category)
        {
            Type type;
            foreach (Guid clsid in ComponentCategories.Get(category))
                if (m_classes.TryGetValue(clsid, out type))
                    yield return type;
        }

        /// <summary>
        /// The one instance of a command, menu, toolbar or dockable window; a command or window is
        /// created with this application as its hook.
        /// </summary>
        public object GetComponent(Type type)
        {
            object component;
            if (!m_components.TryGetValue(type, out component))
            {
                component = Activator.CreateInstance(type);
                m_components[type] = component;
                if (component is ICommand)
                    ((ICommand)component).OnCreate(this);
                else if (component is IDockableWindowDef)
                    ((IDockableWindowDef)component).OnCreate(this);
            }
            return component;
        }

        public CommandItem FindCommandItem(string id)
        {
            Type type = Resolve(id);
            return type == null ? null : new CommandItem(type, GetComponent(type));
        }

        /// <summary>
        /// Setting a command item makes its tool current: the item is clicked, and the map view's
        /// mouse goes to it from then on.
        /// </summary>
        public ICommandItem CurrentTool
        {
            get { return m_currentTool; }
            set
            {
                if (m_currentTool != null && m_currentTool.Command is ITool)
                    ((ITool)m_currentTool.Command).Deactivate();
                m_currentTool = value as CommandItem;
                if (m_currentTool != null && m_currentTool.Command is ICommand)
                    ((ICommand)m_currentTool.Command).OnClick();
                if (CurrentToolChanged != null)
                    CurrentToolChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler CurrentToolChanged;

        /// <summary>
        /// Runs a command as a click on its button or menu item: a tool becomes the current tool.
        /// </summary>
        public void Click(CommandItem item)
        {
            if (item.Command is ITool)
                CurrentTool = item;
            else
                ((ICommand)item.Command).OnClick();
        }

        public ITool Tool
        {
            get { return m_currentTool == null ? null : m_currentTool.Command as ITool; }
        }

        public void NewDocument()
        {
            if (!m_document.FireBeforeClose())
                return;
            m_document.Load(null);
            m_document.FireNewDocument();
        }

        public void OpenDocument(string Path)
        {
            m_document.FireBeforeClose();
            m_document.Load(Path);
            m_document.FireOpenDocument();
        }

        /// <summary>
        /// Saves the document under the path, or under one the user chooses in the Save As dialog
        /// when the path is null; the extensions save their part first.
        /// </summary>
        public void SaveAsDocument(string saveAsPath, bool saveAsCopy)
        {
            if (saveAsPath == null)
            {
                using (SaveFileDialog dialog = new SaveFileDialog { Filter = "ArcMap Documents (*.mxd)|*.mxd", FileName = m_document.Title })
                {
                    if (dialog.ShowDialog(MainWindow) != DialogResult.OK)
                        return;
                    saveAsPath = dialog.FileName;
                }
            }
            foreach (IPersistVariant persist in m_extensions.OfType<IPersistVariant>())
                persist.Save(new VariantStream());
            m_document.Save(saveAsPath, !saveAsCopy);
        }

        public void SaveDocument()
        {
            if (m_document.Path == null)
                SaveAsDocument(null, false);
            else
                SaveAsDocument(m_document.Path, false);
        }
    }

    /// <summary>
    /// A command on the host's bars.
    /// </summary>
    public class CommandItem : ICommandItem
    {
        public CommandItem(Type type, object command)
        {
            Type = type;
            Command = command;
        }

        public Type Type { get; private set; }
        public object Command { get; private set; }
    }

    public class CommandBars : ICommandBars
    {
        private readonly ArcMapApplication m_app;

        public CommandBars(ArcMapApplication app)
        {
            m_app = app;
        }

        public ICommandItem Find(object identifier, bool noRecurse, bool noCreate)
        {
            UID uid = identifier as UID;
            return m_app.FindCommandItem(uid != null ? uid.Value.ToString() : identifier.ToString());
        }
    }

    /// <summary>
    /// The stream a document hands to the extensions that save a part of their own with it.
    /// </summary>
    public class VariantStream : ComObject, IVariantStream
    {
        private readonly Queue<object> m_values = new Queue<object>();

        public object Read() { return m_values.Dequeue(); }
        public void Write(object value) { m_values.Enqueue(value); }
    }
}
