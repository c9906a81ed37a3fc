/*
 * Adds an ArcGIS command that prints or previews the active map view through a GARDETRA.Print
 * object. On click, print_GARDETRA derives a map name from the document title and builds settings
 * and output paths under a registry work path. If the view is zoomed, it asks whether to print the
 * full map. It then picks a map scale, from CalculateClosed or, at the inspect template level,
 * from the EgLib wrapper, and sets the paper size to the full extent divided by that scale. The
 * print dialog calls PreviewActiveView for previews, and a confirmed print draws one page through
 * PrintActiveView; both render the extent chosen earlier, kept in bFullMap, into the Graphics
 * device context.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using GARDETRA;

using EgWrapper;

using SysaRix;
using EgSettings;

using EgExtensionCommon;

namespace CustomMenus
{
    /// <summary>
    /// The GUID gives the CLSID key that the registration functions write, so changing it registers
    /// a different command.
    /// </summary>
    [Guid("c18e5cf0-7a6f-484e-ae25-bea6559072e1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgPrint")]
    public sealed class EgPrint : BaseCommand
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Runs when the assembly is registered for COM and adds the command to the ArcGIS
        /// component categories.
        /// </summary>
        [ComRegisterFunction(), ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction(), ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // Doubled braces are literal, so a GUID g yields the key HKEY_CLASSES_ROOT\CLSID\{g}.
            string strRegKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}",
                registerType.GUID);
            // Registers the command in both the ArcMap command category and the Controls command
            // category, so either kind of host can list it.
            MxCommands.Register(strRegKey);
            ControlsCommands.Register(strRegKey);
        }

        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string strRegKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}",
                registerType.GUID);
            // Mirrors the registration by removing both category entries.
            MxCommands.Unregister(strRegKey);
            ControlsCommands.Unregister(strRegKey);
        }

        #endregion
        /// <summary>
        /// Set only when the hook is an IApplication; it stays null in other hosts, which keeps
        /// Enabled false.
        /// </summary>
        private IApplication m_application;
        /// <summary>
        /// Created once and reused; it supplies the active view and focus map to the sizing and
        /// drawing methods.
        /// </summary>
        private IHookHelper m_hookHelper;
        /// <summary>
        /// A new instance is made on each click. The preview and print callbacks read its
        /// ImageScaling, PicWidth and PicHeight, so it must be fully configured before ShowDialog.
        /// </summary>
        private GARDETRA.Print gardetraPrint;

        /// <summary>
        /// This is a fallback until print_GARDETRA reads the real display resolution.
        /// </summary>
        private double dScreenResolution = 120;

        /// <summary>
        /// When true, print_GARDETRA and both draw methods show message boxes with intermediate
        /// values.
        /// </summary>
        private bool bDiagnostic = false;
        /// <summary>
        /// Set in print_GARDETRA and read by both draw methods: true draws FullExtent, false draws
        /// the current Extent.
        /// </summary>
        private bool bFullMap = true;

        public EgPrint()
        {
            base.m_category = "";
            base.m_caption = "Print/Print Preview";
            base.m_message = "Print/Print Preview the Active ViewPrint/Print Preview";
            base.m_toolTip = "Print/Print Preview";
            base.m_name = m_category + "_" + m_caption;   //localizable text 

            try
            {
                // Looks for an embedded resource named after the class, EgPrint.bmp, scoped to
                // this type.
                string bitmapResourceName = this.GetType().Name + ".bmp";
                base.m_bitmap = new Bitmap(this.GetType(), bitmapResourceName);
            }
            catch (Exception ex)
            {
                // A missing bitmap is only traced, and the command still loads without an icon.
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }

        }

        #region Overridden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {

            // If OnCreate runs again, the existing helper is kept and only its hook is re-pointed.
            if (m_hookHelper == null)
            {
                m_hookHelper = new HookHelperClass();
            }

            // Set the hook
            m_hookHelper.Hook = hook;
            // The as-cast leaves m_application null for hooks that are not IApplication.
            m_application = hook as IApplication;
        }

        public override bool Enabled
        {
            get
            {
                // Created only to read its ID, the CLSID used to find the loaded instance of the
                // extension.
                EgAppExt extAttach = new EgAppExt();
                EgAppExt pAppExt;
                // Off without the application (another host, or no hook) or without its extension.
                if (m_application == null) return false;
                pAppExt = m_application.FindExtensionByCLSID(extAttach.ID) as EgAppExt;
                if (pAppExt == null) return false;

                // Both branches return true, so once the extension is loaded the command is
                // enabled at every template level.
                if (pAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                    return true;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {

            print_GARDETRA();

        }

        private void print_GARDETRA()
        {
            ESRI.ArcGIS.Framework.IApplication pApp;
            pApp = m_hookHelper.Hook as ESRI.ArcGIS.Framework.IApplication;

            EgSettings.CEgSettingsManager mpi = new CEgSettingsManager();

            string sMapName;
            sMapName = pApp.Document.Title.ToString();

            if (bDiagnostic) MessageBox.Show(@"Map Name => " + sMapName.ToString());

            // Drops the last four characters, taken as a dot and a three-letter extension, so
            // "parcels.mxd" becomes "parcels". A title of four characters or fewer, or one without
            // a dot, is kept whole.
            if (sMapName.Contains(".") && sMapName.Length > 4)
            {
                sMapName = sMapName.Substring(0, sMapName.Length - 4);
            }
            if (bDiagnostic) MessageBox.Show(@"Map Name => " + sMapName.ToString());

            String sWorkDir = "";
            // Both the settings path and the output path below are built under this work
            // directory.
            sWorkDir = SysaRix.EgUtRegistry.S_GetRegistry(SysaRix.EgUtRegistry.WorkPath, SysaRix.EgUtRegistry.WorkKey, true);
            String sSettingsFile = sWorkDir + @"\savefiles\" + sMapName + ".mpi";
            if (bDiagnostic) MessageBox.Show(@"Settings File => " + sSettingsFile.ToString());


            EgAppExt extAttach = new EgAppExt();
            EgAppExt pAppExt;
            // The extension's TempLevel decides below where the scale comes from.
            pAppExt = pApp.FindExtensionByCLSID(extAttach.ID) as EgAppExt;



            // Defaults that the branches below replace; fScale is map units per inch of paper.
            float fPaperWidth = 6;
            float fPaperHeight = 6;
            float fScale = 2000f;
            bool bRet = true;

            IActiveView pAV = m_hookHelper.ActiveView;
            ESRI.ArcGIS.Geometry.IEnvelope pFullEnv = pAV.FullExtent;
            ESRI.ArcGIS.Geometry.IEnvelope pCurEnv = pAV.Extent;

            double dChgWidth = 0;
            double dChgHeight = 0;


            // Gives how much smaller the current view is than the full extent, in map units; more
            // than 10 in either direction counts as zoomed.
            dChgWidth = pFullEnv.Width - pCurEnv.Width;
            dChgHeight = pFullEnv.Height - pCurEnv.Height;

            // Stored for the draw callbacks, which cast it to a short.
            dScreenResolution = pAV.ScreenDisplay.DisplayTransformation.Resolution;


            // Example: a full width of 5000 and a current width of 4000 give 1000 > 10, so the
            // user is asked. Answering No leaves bFullMap false, and the current extent is
            // printed.
            if (dChgWidth > 10 || dChgHeight > 10)
            {
                bFullMap = false;
                DialogResult dReply;
                dReply = MessageBox.Show("This is a zoomed map. Do you want to print the full map?", "Print", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dReply == DialogResult.Yes) bFullMap = true; 

            }


            if (pAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
            {


                // Template, external and any unlisted template level all size the page from the
                // map's own extent and units through CalculateClosed.
                bRet = CalculateClosed(out fPaperWidth, out fPaperHeight, out fScale);
            }
            else if (pAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)
            {
               
                bRet = CalculateClosed(out fPaperWidth, out fPaperHeight, out fScale);
           }
            else if (pAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
            {

                if (bDiagnostic) MessageBox.Show(@"ReadNewSettings " + sSettingsFile.ToString());

                EgWrapper.EgLib lib = new EgLib();
                // Only the inspect level takes paper size and scale from the wrapper library; the
                // settings file is read afterwards, and its bounds flags are not used to size the
                // page.
                bRet = lib.GetMapOutputParams(ref fPaperWidth, ref fPaperHeight, ref fScale);

                // Fills mpi from the .mpi file path built above, which is named after the map.
                mpi.ReadNewSettings(sSettingsFile);
                Boolean bBounded = mpi.MapBounds.XYBounded;
                Boolean bFeet = mpi.MapBounds.FeetMap;



            }
            else
            {
                bRet = CalculateClosed(out fPaperWidth, out fPaperHeight, out fScale);
            }


            double dWidthRatio = 0;
            double dHeightRatio = 0;

            // Every branch ends here with the paper size recomputed from the full extent and the
            // chosen scale. At the inspect level the wrapper's scale is kept, but its paper width
            // and height are replaced. Example: a full width of 4800 ft at scale 1000 gives 4.8
            // in.
            dWidthRatio = pFullEnv.Width / fScale;
            dHeightRatio = pFullEnv.Height / fScale;


            fPaperWidth = (float)dWidthRatio;
            fPaperHeight = (float)dHeightRatio;


            // A false result from the scale source stops here, before any print object is created.
            if (!bRet) return;

            // Millimetres per inch. PicWidth and PicHeight are set in millimetres, and
            // PrintActiveView divides them by 25.4 again, while PaperWidth and PaperHeight stay in
            // inches.
            double dUnitConvert = 25.4;

            if (bDiagnostic) MessageBox.Show(@"print_GARDETRA");


            gardetraPrint = new GARDETRA.Print();

            gardetraPrint.SetLicenseCode(@"LICENSE_USER_PLACEHOLDER", @"LICENSE_KEY_PLACEHOLDER");
            gardetraPrint.GARDETRARip = GARDETRA.Print.GardetraRipEnum.gardetra2008;

            // For example, a paper height of 3.6 in becomes 91.44 mm.
            gardetraPrint.PicHeight = fPaperHeight * dUnitConvert;
            gardetraPrint.PicWidth = fPaperWidth * dUnitConvert;

            gardetraPrint.MarginLeft = 0.0;
            gardetraPrint.MarginTop = 0.0;

            // Set to 100 percent. Both draw methods scale their device rectangles by ImageScaling
            // / 100.
            gardetraPrint.ImageScaling = 100;

            gardetraPrint.Copies = 1;

            gardetraPrint.WindowTitle = @"Print/Print Preview";

            gardetraPrint.PaperWidth = fPaperWidth;
            gardetraPrint.PaperHeight = fPaperHeight;

            // Output goes to the work directory's Output folder, and the print file is named after
            // the map, e.g. Output\parcels.
            sWorkDir = sWorkDir + @"\Output";

            gardetraPrint.WorkDirectory = sWorkDir;

            sWorkDir = sWorkDir + @"\";

            gardetraPrint.PrintFileName = sWorkDir + sMapName;

            // Paper wider than it is tall sets Rotation to 2; otherwise Rotation is 1.
            if (gardetraPrint.PaperWidth > gardetraPrint.PaperHeight)
            {
                gardetraPrint.Rotation = 2;
            }
            else
            {
                gardetraPrint.Rotation = 1;
            }

            if (bDiagnostic) MessageBox.Show(@"print_GARDETRA");


            // The dialog calls PreviewActiveView with a Graphics and a page number whenever it
            // renders a preview.
            gardetraPrint.PreviewDelegate += new GARDETRA.Print.GardetraPreviewDelegate(PreviewActiveView);

            // Only a confirmed dialog prints. BeginPrint and EndPrint wrap exactly one
            // BeginPage/EndPage pair, with drawing between them, in this order.
            if (gardetraPrint.ShowDialog())
            {
                gardetraPrint.BeginPrint();
                gardetraPrint.BeginPage();
                PrintActiveView(gardetraPrint.Graphics);
                gardetraPrint.EndPage();
                gardetraPrint.EndPrint();
            }


        }




        /// <summary>
        /// Preview callback that sizes the output to the visible clip area of the Graphics the
        /// dialog supplies.
        /// </summary>
        public void PreviewActiveView(System.Drawing.Graphics g, int page)
        {

            if (bDiagnostic) MessageBox.Show(@"PreviewActiveView");


            IActiveView pAV = m_hookHelper.ActiveView;
            ESRI.ArcGIS.esriSystem.tagRECT DeviceRECT;

            short iDpi = (short)g.DpiX;
            short iRes = (short)dScreenResolution;


            float fWidth = g.VisibleClipBounds.Width;
            float fHeight = g.VisibleClipBounds.Height;


            // Builds the device rectangle from the clip bounds scaled by ImageScaling; at 100 it
            // equals the clip bounds.
            DeviceRECT.left = (int)(g.VisibleClipBounds.Left * (gardetraPrint.ImageScaling / 100));
            DeviceRECT.right = (int)(g.VisibleClipBounds.Right * (gardetraPrint.ImageScaling / 100));
            DeviceRECT.top = (int)(g.VisibleClipBounds.Top * (gardetraPrint.ImageScaling / 100));
            DeviceRECT.bottom = (int)(g.VisibleClipBounds.Bottom * (gardetraPrint.ImageScaling / 100));

            
            if (bFullMap)
            {
                // Output draws the chosen extent into the registered device context at the
                // Graphics' horizontal DPI. While the HDC is held, the Graphics itself must not be
                // drawn on.
                m_hookHelper.ActiveView.Output(DeviceContexts.Register(g.GetHdc()), iDpi, ref DeviceRECT, pAV.FullExtent, null);
            }
            else
            {
                m_hookHelper.ActiveView.Output(DeviceContexts.Register(g.GetHdc()), iDpi, ref DeviceRECT, pAV.Extent, null);
            }
            // Releases the handle taken on either branch; without it the Graphics stays locked to
            // the HDC.
            g.ReleaseHdc();

        }

        /// <summary>
        /// Print callback for the single page. It sizes the output rectangle from PicWidth and
        /// PicHeight, not from the page's clip bounds.
        /// </summary>
        private void PrintActiveView(Graphics g)
        {

            if (bDiagnostic) MessageBox.Show(@"PrintActiveView");

            short iDpi = (short)g.DpiX;
            short iRes = (short)dScreenResolution;

            Pen blue = new Pen(Color.Blue, 0.1f);

            // Change the PageUnit from Display (the default) to Inch.
            g.PageUnit = GraphicsUnit.Inch;

            IActiveView pAV = m_hookHelper.ActiveView;

            int xRes = iDpi / iRes;


            ESRI.ArcGIS.esriSystem.tagRECT DeviceRECT;
            

            // Takes the picture size in millimetres, scaled by ImageScaling, and the next lines
            // convert it to inches.
            double dWidth = gardetraPrint.PicWidth * (gardetraPrint.ImageScaling / 100.0);
            double dHeight = gardetraPrint.PicHeight * (gardetraPrint.ImageScaling / 100.0);

            dWidth = dWidth / 25.4;
            dHeight = dHeight / 25.4;


            DeviceRECT.left = 0;
            // Inches times printer DPI gives device pixels. For example, 121.92 mm at 100 percent
            // is 4.8 in, which is 2880 pixels wide at 600 dpi.
            DeviceRECT.right = (int)(g.DpiX * dWidth);
            DeviceRECT.top = 0;
            DeviceRECT.bottom = (int)(g.DpiY * dHeight);

            if (bFullMap)
            {
                m_hookHelper.ActiveView.Output(DeviceContexts.Register(g.GetHdc()), iDpi, ref DeviceRECT, pAV.FullExtent, null);
            }
            else
            {
                m_hookHelper.ActiveView.Output(DeviceContexts.Register(g.GetHdc()), iDpi, ref DeviceRECT, pAV.Extent, null);
            }
            g.ReleaseHdc();
            blue.Dispose();
            
        }

        /// <summary>
        /// Picks a fixed map scale from the smaller side of the full extent divided by 36, then
        /// returns the paper size in inches, the scale being map units an inch of paper. It always
        /// returns true.
        /// </summary>
        public bool CalculateClosed(out float PaperWidth, out float PaperHeight, out float Scale)
        {
            IActiveView pActiveView1 = m_hookHelper.ActiveView;


            IEnvelope pEnvelope1 = pActiveView1.FullExtent;

            IMap pMap = m_hookHelper.FocusMap;
            esriUnits pUnits = pMap.DistanceUnits;

            // Starts from the width; the branch below switches to the height when the width is
            // larger, so dScaling is always the smaller side divided by 36.
            double dScaling = pEnvelope1.Width / 36.0;

            // This value is kept when the units are neither feet nor metres, or when dScaling is
            // not positive. On a metre map it still passes through the 0.0254 factor, giving 50.8.
            float fRetScale = 2000f;


            if (pEnvelope1.Width > pEnvelope1.Height)
            {
                // For example, a 4800 by 3600 extent gives 3600 / 36 = 100.
                dScaling = pEnvelope1.Height / 36;
            }

            // Metre maps are converted to feet before bucketing, and their scales are much larger.
            // For example, a smaller side of 3600 m gives 100 × 3.2808 ≈ 328, which maps to 1:12500,
            // that is 12500 × 0.0254 = 317.5 m of ground an inch of paper.
            if (pUnits == esriUnits.esriMeters)
            {
                dScaling = dScaling * 3.28083333;     // Convert from meters to feet
                if (dScaling > 0 && dScaling <= 1000)
                {
                    fRetScale = 12500f;
                }
                else if (dScaling > 1000 && dScaling <= 2000)
                {
                    fRetScale = 25000f;
                }
                else if (dScaling > 2000 && dScaling <= 4000)
                {
                    fRetScale = 50000f;
                }
                else if (dScaling > 4000 && dScaling <= 8000)
                {
                    fRetScale = 100000f;
                }
                else if (dScaling > 8000 && dScaling <= 16000)
                {
                    fRetScale = 200000f;
                }
                else if (dScaling > 16000 && dScaling <= 32000)
                {
                    fRetScale = 400000f;
                }
                else if (dScaling > 32000)
                {
                    fRetScale = 800000f;
                }
                fRetScale = fRetScale * 0.0254f;    // 1:N in metres an inch, so the paper is in inches
            }
            else if (pUnits == esriUnits.esriFeet)
            {
                // Feet maps bucket dScaling directly: up to 1000 gives 1000, each doubling of the
                // range up to 32000 doubles the scale, and anything above 32000 gives 64000. The
                // 4800 by 3600 ft example lands in the first bucket, so the paper is 4.8 by 3.6
                // in.
                if (dScaling > 0 && dScaling <= 1000)
                {
                    fRetScale = 1000f;
                }
                else if (dScaling > 1000 && dScaling <= 2000)
                {
                    fRetScale = 2000f;
                }
                else if (dScaling > 2000 && dScaling <= 4000)
                {
                    fRetScale = 4000f;
                }
                else if (dScaling > 4000 && dScaling <= 8000)
                {
                    fRetScale = 8000f;
                }
                else if (dScaling > 8000 && dScaling <= 16000)
                {
                    fRetScale = 16000f;
                }
                else if (dScaling > 16000 && dScaling <= 32000)
                {
                    fRetScale = 32000f;
                }
                else if (dScaling > 32000)
                {
                    fRetScale = 64000f;
                }
            }



            // Paper inches are the extent in map units divided by map units per inch.
            PaperWidth = (float)(pEnvelope1.Width / fRetScale);
            PaperHeight = (float)(pEnvelope1.Height / fRetScale);
            Scale = fRetScale;

            return true;
        }


        public void AddScalebar(IPageLayout pageLayout, IMap map)
        {
            // A null layout or map adds nothing.
            if ((pageLayout == null) || (map == null))
            {
                return;
            }

            ESRI.ArcGIS.Geometry.IEnvelope envelope = new ESRI.ArcGIS.Geometry.EnvelopeClass();
            // The scale bar occupies this envelope in page units, from (0.2, 0.2) to (1.0, 2.0).
            envelope.PutCoords(0.2, 0.2, 1.0, 2.0);

            ESRI.ArcGIS.esriSystem.IUID defaultOleProgID = new ESRI.ArcGIS.esriSystem.UIDClass();
            // ProgID of the scale bar class that CreateSurroundFrame builds inside the map's
            // frame.
            defaultOleProgID.Value = "esriCarto.AlternatingScaleBar";

            ESRI.ArcGIS.Carto.IGraphicsContainer graphicsContainer = pageLayout as ESRI.ArcGIS.Carto.IGraphicsContainer;
            ESRI.ArcGIS.Carto.IActiveView activeView = pageLayout as ESRI.ArcGIS.Carto.IActiveView;

            // find the MapFrame
            ESRI.ArcGIS.Carto.IFrameElement frameElement = graphicsContainer.FindFrame(map);
            ESRI.ArcGIS.Carto.IMapFrame mapFrame = frameElement as ESRI.ArcGIS.Carto.IMapFrame;

            // create a new scalebar element
            ESRI.ArcGIS.Carto.IMapSurroundFrame mapSurroundFrame = mapFrame.CreateSurroundFrame(defaultOleProgID as ESRI.ArcGIS.esriSystem.UID, null);

            // The surround frame is also a graphic element. It is given its geometry and activated
            // on the layout's screen display before being added to the container at index 0.
            ESRI.ArcGIS.Carto.IElement scaleBarElement = mapSurroundFrame as ESRI.ArcGIS.Carto.IElement;
            scaleBarElement.Geometry = envelope;
            scaleBarElement.Activate(activeView.ScreenDisplay);
            graphicsContainer.AddElement(scaleBarElement, 0);

            // set the scalebars properties.
            ESRI.ArcGIS.Carto.IMapSurround mapSurround = mapSurroundFrame.MapSurround;
            ESRI.ArcGIS.Carto.IScaleBar scaleBar = (ESRI.ArcGIS.Carto.IScaleBar)mapSurround;
            scaleBar.LabelPosition = ESRI.ArcGIS.Carto.esriVertPosEnum.esriOn;
            // Applied after the label position is set, so the bar's remaining settings come from
            // the map.
            scaleBar.UseMapSettings();

        }
    }
        #endregion

    }
