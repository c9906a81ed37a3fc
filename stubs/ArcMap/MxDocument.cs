// Stand-in for ArcMap's document, which can't be had here: the one document of the host, whose maps
// are read from and written to the stand-in's map document format. It fires the document events and
// keeps the table of contents' selection.
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;

namespace ArcMap
{
    public class MxDocument : IDocument, IMxDocument, IDocumentEvents_Event, IDocumentDirty2
    {
        private readonly ArcMapApplication m_app;
        private readonly CommandBars m_commandBars;
        private readonly ContentsView m_contentsView = new ContentsView();
        private List<MapClass> m_maps = new List<MapClass> { new MapClass() };

        public MxDocument(ArcMapApplication app)
        {
            m_app = app;
            m_commandBars = new CommandBars(app);
            Title = "Untitled";
        }

        public event IDocumentEvents_NewDocumentEventHandler NewDocument;
        public event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
        public event IDocumentEvents_BeforeCloseDocumentEventHandler BeforeCloseDocument;

        /// <summary>
        /// Raised when the document's maps are replaced or its contents change, for the main window.
        /// </summary>
        public event EventHandler Changed;

        public string Title { get; private set; }
        public string Path { get; private set; }
        public bool Dirty { get; private set; }
        public ICommandBars CommandBars { get { return m_commandBars; } }
        public IMap FocusMap { get { return m_maps[0]; } }
        public MapClass Map { get { return m_maps[0]; } }
        public IActiveView ActiveView { get { return m_maps[0]; } }
        public IContentsView CurrentContentsView { get { return m_contentsView; } }
        public ContentsView Contents { get { return m_contentsView; } }

        public void UpdateContents()
        {
            OnChanged();
        }

        public void SetClean()
        {
            Dirty = false;
        }

        /// <summary>
        /// Takes the maps of the document at the path, or one empty map for a new document.
        /// </summary>
        public void Load(string path)
        {
            if (path == null)
            {
                m_maps = new List<MapClass> { new MapClass() };
                Path = null;
                Title = "Untitled";
            }
            else
            {
                MapDocumentClass doc = new MapDocumentClass();
                doc.Open(path, "");
                m_maps = new List<MapClass>(doc.Maps);
                Path = StubPathOf(path);
                Title = System.IO.Path.GetFileName(Path);
            }
            m_contentsView.SelectedItem = null;
            Dirty = false;
            OnChanged();
        }

        public void Save(string path, bool becomeDocument)
        {
            MapDocumentIO.WriteDocument(path, m_maps);
            if (becomeDocument)
            {
                Path = StubPathOf(path);
                Title = System.IO.Path.GetFileName(Path);
            }
            Dirty = false;
            OnChanged();
        }

        private static string StubPathOf(string path)
        {
            return System.IO.Path.GetFullPath(ESRI.ArcGIS.esriSystem.StubPath.Normalize(path));
        }

        public void FireNewDocument()
        {
            if (NewDocument != null)
                NewDocument();
        }

        public void FireOpenDocument()
        {
            if (OpenDocument != null)
                OpenDocument();
        }

        /// <summary>
        /// True when the close goes ahead: a handler that returns true cancels it.
        /// </summary>
        public bool FireBeforeClose()
        {
            if (BeforeCloseDocument == null)
                return true;
            foreach (IDocumentEvents_BeforeCloseDocumentEventHandler handler in BeforeCloseDocument.GetInvocationList())
                if (handler())
                    return false;
            return true;
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class ContentsView : IContentsView
    {
        public object SelectedItem { get; set; }
    }
}
