// Stand-in for the ESRI ArcObjects .NET ADF (ESRI.ArcGIS.ADF, ADF.CATIDs, ADF.BaseClasses), which can't
// be had here. The category registrars record the CLSIDs that the parts' [ComRegisterFunction]
// methods register, for the host to read; the base classes hold what a command, tool, menu or
// toolbar tells the host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.ADF
{
    internal class NamespaceHolder
    {
    }
}

namespace ESRI.ArcGIS.ADF.CATIDs
{
    /// <summary>
    /// The component categories: each holds the CLSIDs registered under it, in registration order.
    /// </summary>
    public static class ComponentCategories
    {
        private static readonly Dictionary<string, List<Guid>> s_categories = new Dictionary<string, List<Guid>>();

        public static IList<Guid> Get(string category)
        {
            List<Guid> list;
            return s_categories.TryGetValue(category, out list) ? list.AsReadOnly() : new List<Guid>().AsReadOnly();
        }

        /// <summary>
        /// Records the CLSID only in a static in-memory list, so a registration lasts just for this
        /// process. The ADF's category registrars instead write an Implemented Categories entry for
        /// the category under the given registry key.
        /// </summary>
        internal static void Register(string category, string regKey)
        {
            Guid clsid = ParseKey(regKey);
            List<Guid> list;
            if (!s_categories.TryGetValue(category, out list))
            {
                list = new List<Guid>();
                s_categories[category] = list;
            }
            if (!list.Contains(clsid))
                list.Add(clsid);
        }

        internal static void Unregister(string category, string regKey)
        {
            List<Guid> list;
            if (s_categories.TryGetValue(category, out list))
                list.Remove(ParseKey(regKey));
        }

        // The key is HKEY_CLASSES_ROOT\CLSID\{guid}.
        private static Guid ParseKey(string regKey)
        {
            Match m = Regex.Match(regKey, @"\{([0-9a-fA-F-]{36})\}");
            if (!m.Success)
                throw new ArgumentException("Not a CLSID key: " + regKey);
            return new Guid(m.Groups[1].Value);
        }
    }

    public static class MxExtension
    {
        public static void Register(string regKey) { ComponentCategories.Register("MxExtension", regKey); }
        public static void Unregister(string regKey) { ComponentCategories.Unregister("MxExtension", regKey); }
    }

    public static class MxCommands
    {
        public static void Register(string regKey) { ComponentCategories.Register("MxCommands", regKey); }
        public static void Unregister(string regKey) { ComponentCategories.Unregister("MxCommands", regKey); }
    }

    public static class MxCommandBars
    {
        public static void Register(string regKey) { ComponentCategories.Register("MxCommandBars", regKey); }
        public static void Unregister(string regKey) { ComponentCategories.Unregister("MxCommandBars", regKey); }
    }

    public static class MxDockableWindows
    {
        public static void Register(string regKey) { ComponentCategories.Register("MxDockableWindows", regKey); }
        public static void Unregister(string regKey) { ComponentCategories.Unregister("MxDockableWindows", regKey); }
    }

    public static class ControlsCommands
    {
        public static void Register(string regKey) { ComponentCategories.Register("ControlsCommands", regKey); }
        public static void Unregister(string regKey) { ComponentCategories.Unregister("ControlsCommands", regKey); }
    }
}

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseCommand : ICommand
    {
        protected string m_category;
        protected string m_caption;
        protected string m_message;
        protected string m_toolTip;
        protected string m_name;
        protected Bitmap m_bitmap;
        protected bool m_enabled = true;
        protected bool m_checked;

        public virtual string Caption { get { return m_caption; } }
        public virtual string Category { get { return m_category; } }
        public virtual string Message { get { return m_message; } }
        public virtual string Tooltip { get { return m_toolTip; } }
        public virtual string Name { get { return m_name; } }
        public virtual bool Enabled { get { return m_enabled; } }
        public virtual bool Checked { get { return m_checked; } }
        public virtual int Bitmap { get { return m_bitmap == null ? 0 : m_bitmap.GetHbitmap().ToInt32(); } }

        public abstract void OnCreate(object hook);
        public abstract void OnClick();
    }

    public abstract class BaseTool : BaseCommand, ITool
    {
        protected System.Windows.Forms.Cursor m_cursor;

        public virtual int Cursor { get { return m_cursor == null ? 0 : m_cursor.Handle.ToInt32(); } }
        public virtual void OnMouseDown(int Button, int Shift, int X, int Y) { }
        public virtual void OnMouseMove(int Button, int Shift, int X, int Y) { }
        public virtual void OnMouseUp(int Button, int Shift, int X, int Y) { }
        public virtual bool Deactivate() { return true; }
    }

    /// <summary>
    /// Items by ProgID or "{CLSID}", each with its subtype and whether a group (separator) starts
    /// before it.
    /// </summary>
    public abstract class BaseItemList
    {
        private readonly List<ItemDef> m_items = new List<ItemDef>();
        private bool m_bGroupNext;

        public void AddItem(string itemID)
        {
            AddItem(itemID, 0);
        }

        public void AddItem(string itemID, int subType)
        {
            m_items.Add(new ItemDef { ID = itemID, SubType = subType, Group = m_bGroupNext });
            m_bGroupNext = false;
        }

        public void AddItem(UID itemID)
        {
            AddItem(itemID.Value.ToString(), itemID.SubType);
        }

        public void BeginGroup()
        {
            m_bGroupNext = true;
        }

        public int ItemCount { get { return m_items.Count; } }

        public void GetItemInfo(int pos, IItemDef itemDef)
        {
            itemDef.ID = m_items[pos].ID;
            itemDef.SubType = m_items[pos].SubType;
            itemDef.Group = m_items[pos].Group;
        }
    }

    public abstract class BaseMenu : BaseItemList, IMenuDef
    {
        public virtual string Caption { get { return ""; } }
        public virtual string Name { get { return ""; } }
    }

    public abstract class BaseToolbar : BaseItemList, IToolBarDef
    {
        public virtual string Caption { get { return ""; } }
        public virtual string Name { get { return ""; } }
    }
}
