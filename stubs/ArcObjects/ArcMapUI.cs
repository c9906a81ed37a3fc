// Stand-in for the ESRI ArcObjects libraries ESRI.ArcGIS.ArcMapUI and ESRI.ArcGIS.Controls, which
// can't be had here. The document is the host's (stubs/ArcMap); these are the interfaces the parts
// see it through, and the hook helper the commands keep.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;

namespace ESRI.ArcGIS.ArcMapUI
{
    /// <summary>
    /// Marks the ArcMap application, as the hook the commands are created with.
    /// </summary>
    public interface IMxApplication
    {
    }

    public interface IMxDocument
    {
        IMap FocusMap { get; }
        IActiveView ActiveView { get; }
        IContentsView CurrentContentsView { get; }
        void UpdateContents();
    }

    /// <summary>
    /// The table of contents: SelectedItem is the layer the user selected, or null.
    /// </summary>
    public interface IContentsView
    {
        object SelectedItem { get; }
    }

    public delegate void IDocumentEvents_NewDocumentEventHandler();
    public delegate void IDocumentEvents_OpenDocumentEventHandler();
    public delegate bool IDocumentEvents_BeforeCloseDocumentEventHandler();

    public interface IDocumentEvents_Event
    {
        event IDocumentEvents_NewDocumentEventHandler NewDocument;
        event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
        event IDocumentEvents_BeforeCloseDocumentEventHandler BeforeCloseDocument;
    }
}

namespace ESRI.ArcGIS.Controls
{
    using ESRI.ArcGIS.ArcMapUI;

    public interface IHookHelper
    {
        object Hook { get; set; }
        IActiveView ActiveView { get; }
        IMap FocusMap { get; }
    }

    /// <summary>
    /// Follows the application's current document, so a command keeps reaching the map that is
    /// open now.
    /// </summary>
    public class HookHelperClass : IHookHelper
    {
        public object Hook { get; set; }

        public IActiveView ActiveView
        {
            get
            {
                IMxDocument doc = Document;
                return doc == null ? null : doc.ActiveView;
            }
        }

        public IMap FocusMap
        {
            get
            {
                IMxDocument doc = Document;
                return doc == null ? null : doc.FocusMap;
            }
        }

        private IMxDocument Document
        {
            get
            {
                IApplication app = Hook as IApplication;
                return app == null ? null : app.Document as IMxDocument;
            }
        }
    }
}
