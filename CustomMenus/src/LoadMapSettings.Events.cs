using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;

namespace CustomMenus
{
    public partial class LoadMapSettings
    {
        /// <summary>
        /// Follows the document: its new, open and before-close events go to the handlers.
        /// </summary>
        private void SetUpDocumentEvent(IDocument myDocument)
        {
            m_docEvents = myDocument as IDocumentEvents_Event;
            m_docEvents.NewDocument += new IDocumentEvents_NewDocumentEventHandler(OnNewDocument);
            m_docEvents.OpenDocument += new IDocumentEvents_OpenDocumentEventHandler(OnOpenDocument);
            m_docEvents.BeforeCloseDocument += new IDocumentEvents_BeforeCloseDocumentEventHandler(OnBeforeCloseDocument);
        }
    }
}
