/*
 * Wraps a native print-settings block, allocated in the constructor, that a print engine reads and
 * writes. The properties put dialog options, page counts, sizes, handles and strings at fixed byte
 * offsets in that block. ShowDialog, BeginPrint, BeginPage, EndPage and EndPrint hand the same
 * block to engine functions held in static delegate fields. During the dialog the engine calls
 * preview_page, which turns the device context held in HDC into a Graphics for PreviewDelegate.
 * String properties copy text into buffers this object owns, and free_gardetra_print releases
 * those buffers, the DevMode and DevNames handles, the block and the license codes when
 * Dispose(true) runs.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace GARDETRA
{
    /// <summary>
    /// Every property reads or writes a fixed byte offset inside the native GARDETRA_PRINT block,
    /// so no property may be used after Dispose, when that pointer is null.
    /// </summary>
    public class Print: IDisposable
    {
        /// <summary>
        /// Bit flags for the Flags property, combined with OR. SaveEMF is the sign bit, which is
        /// why it needs the unchecked cast to int, so a Flags value holding it is negative as an
        /// int.
        /// </summary>
        public enum FlagEnums
        {
            PreviewOff =                0x0001,
            ForcePreviewSetting =       0x0002,
            ForceGamma =                0x0004,
            PageSetup =                 0x0010,

            ReturnAsymDC =              0x0100,
            DriverNotNeeded =           0x0200,

            MarginFromPaperEdge =       0x0800,

            GardetraPrintToFile =    0x01000000,
            GardetraNoGui =          0x08000000,
            PrerenderedEMF =    0x10000000,
            DeleteOrgEMF =      0x20000000,
            SaveEMF =           unchecked((int)0x80000000),

        }

        /// <summary>
        /// Bits for RemoveFlags, combined with OR. NoMultipage, 0xF8, is a combined mask: it sets
        /// NoCurrent (0x08), NoPages (0x10) and NoLengthWidth (0x20) together with bits 0x40 and
        /// 0x80, which have no name of their own here.
        /// </summary>
        public enum NoFlagEnums
        {
            NoPDF =                 0x00000001,
            NoCGM =                 0x00000002,
            NoPrintToFile =         0x00000004,
            NoCurrent =             0x00000008,
            NoPages =               0x00000010,
            NoLengthWidth =         0x00000020,
            NoCopies =              0x00000100,
            NoCollate =             0x00000200,
            NoPanel =               0x00000400,
            NoRotateSheet =         0x00000800,
            NoConcatenate =         0x00001000,
            NoScaling =             0x00010000,
            NoLock =                0x00020000,
            NoPreview =             0x00100000,
            NoPreviewDisable =      0x00400000,
            NoMultipage =           0x000000F8,
            NoPageSize =            0x00800000,
            NoOrientation =         0x01000000,
            NoSource =              0x02000000,

            NoNetwork =             0x00200000,
            NoAdvanced =            0x20000000
        }
        /// <summary>
        /// Stored in the 16-bit slot at offset 108 by GARDETRARip; the named members run from 0 for
        /// RipNone to 5 for gardetra2008.
        /// </summary>
        public enum GardetraRipEnum
        {
            RipNone =       0,
            RipRolls =      1,
            RipPlotters =   2,
            RipAll =        3,
            RipSmart =      4,
            gardetra2008 =  5
        }

        /// <summary>
        /// preview_page calls PreviewDelegate with a Graphics built from the HDC slot and the page
        /// number the engine passes. That Graphics is disposed right after the call, so a handler
        /// must finish drawing and must not keep it.
        /// </summary>
        public delegate void GardetraPreviewDelegate(Graphics g, int page);
        public GardetraPreviewDelegate PreviewDelegate;

        /// <summary>
        /// The native block that every property reads and writes at fixed offsets; it is null after
        /// free_gardetra_print.
        /// </summary>
        unsafe private GARDETRA_PRINT* gardetra_print;
        /// <summary>
        /// Narrow C strings made by SetLicenseCode, owned by this object and released in
        /// free_gardetra_print.
        /// </summary>
        unsafe private sbyte* application_code;
        unsafe private sbyte* license_code;

        // releases the native print structure and the license strings
        unsafe private void free_gardetra_print()
        {
            GARDETRA_PRINT* f = gardetra_print;
            if (f != null)
            {
#pragma warning disable 1585
                // Offset 12 holds DevNames and offset 8 DevMode. Both are released with
                // GlobalFree, so values set through those properties must be global-memory
                // handles, and a zero slot is skipped.
                if (* (int*)((nint)f + 12) != 0)
                {
                    Module1.GlobalFree((uint)(* (int*)((nint)f + 12)));
                    *(int*)((nint)gardetra_print + 12) = 0;
                }
                if (* (int*)((nint)f + 8) != 0)
                {
                    Module1.GlobalFree((uint)(*(int*)((nint)f + 8)));
                    *(int*)((nint)gardetra_print + 8) = 0;
                }
                // The string slots hold buffers made by StringToLPWString and go back through
                // FreeMemory, each slot zeroed after its release. These frees come before the
                // block is deleted, because their addresses are read out of the block.
                Module1.FreeMemory(* (int*)((nint)f + 368));
                * (int*)((nint)gardetra_print + 368) = 0;
                Module1.FreeMemory(* (int*)((nint)f + 372));
                * (int*)((nint)gardetra_print + 372) = 0;
                Module1.FreeMemory(* (int*)((nint)f + 380));
                * (int*)((nint)gardetra_print + 380) = 0;
                Module1.FreeMemory(* (int*)((nint)f + 380));
                * (int*)((nint)gardetra_print + 380) = 0;
                Module1.FreeMemory(* (int*)((nint)f + 384));
                * (int*)((nint)gardetra_print + 384) = 0;
                Module1.FreeMemory(* (int*)((nint)f + 388));
                * (int*)((nint)gardetra_print + 388) = 0;
                Module1.FreeMemory(* (int*)((nint)f + 392));
                * (int*)((nint)gardetra_print + 392) = 0;
#pragma warning restore 1585
            }
            // The license strings are owned by this object apart from the native block, so they
            // are freed here even when gardetra_print is null.
            Module1.@delete(gardetra_print);
            gardetra_print = null;
            Module1.FreeMemory((void*)application_code);
            application_code = null;
            Module1.FreeMemory((void*)license_code);
            license_code = null;
        }

        public Object duplicate()
        {
            return null; // it is not a cloneable class
        }

        /// <summary>
        /// Replaces the codes only when neither argument is null or empty; otherwise both current
        /// codes stay as they are. The old buffers are released before new C strings are made from
        /// the arguments.
        /// </summary>
        public unsafe void SetLicenseCode(string app_code, string lic_code) 
        {
            if (!string.IsNullOrEmpty(app_code) && !string.IsNullOrEmpty(lic_code))
            {
                Module1.FreeMemory((void*)application_code);
                application_code = null;
                Module1.FreeMemory((void*)license_code);
                license_code = null;
                application_code = Module1.StringToCString(app_code);
                license_code = Module1.StringToCString(lic_code);
            }
        }

        /// <summary>
        /// The base version draws nothing and disposes the Graphics it is given, so a caller must
        /// not use g after this returns; an override replaces that behaviour.
        /// </summary>
        public virtual void DrawPage(Graphics g) 
        {
            if (g != null)
            {
                g.Dispose();
            }
        }

        /// <summary>
        /// Write-only: the window handle goes into the 4-byte slot at offset 4 as a 32-bit value.
        /// </summary>
        public unsafe IntPtr HWndPtr 
        {
            set
            {
                *(int*)((nint)gardetra_print + 4) = (int)value.ToPointer();
            }
        }

        /// <summary>
        /// Setting this field makes free_gardetra_print GlobalFree the handle, so this object takes
        /// ownership of it.
        /// </summary>
        public unsafe IntPtr DevMode
        {
            get
            {
                return new IntPtr(*(int*)((nint)gardetra_print + 8));
            }
            set
            {
                *(int*)((nint)gardetra_print + 8) = (int)value.ToPointer();
            }
        }

        /// <summary>
        /// Setting this hands the handle to free_gardetra_print, which releases it with GlobalFree,
        /// the same as DevMode.
        /// </summary>
        public unsafe IntPtr DevNames
        {
            get
            {
                return new IntPtr(*(int*)((nint)gardetra_print + 12));
            }
            set
            {
                *(int*)((nint)gardetra_print + 12) = (int)value.ToPointer();
            }
        }

        /// <summary>
        /// Graphics wraps whatever value is in this slot, so setting it changes the target of every
        /// later Graphics read.
        /// </summary>
        public unsafe IntPtr HDC
        {
            get
            {
                return new IntPtr(*(int*)((nint)gardetra_print + 20));
            }
            set
            {
                *(int*)((nint)gardetra_print + 20) = (int)value.ToPointer();
            }
        }

        public unsafe Graphics Graphics
        {
            get 
            {
                // Each read builds a new Graphics from the handle at offset 20 through
                // DeviceContexts.Get. The caller owns that object and must dispose it, as
                // preview_page does.
                return System.Drawing.Graphics.FromHdc(ESRI.ArcGIS.Carto.DeviceContexts.Get(*(int*)((nint)gardetra_print + 20)));
            }
        }

        /// <summary>
        /// Write-only: the value is stored unchanged at offset 24 for the engine.
        /// </summary>
        public unsafe IntPtr CustData
        {
            set
            {
                *(int*)((nint)gardetra_print + 24) = (int)value.ToPointer();
            }
        }

        public unsafe Icon Icon 
        {
            set
            {
                // A null Icon is ignored and the earlier handle stays. Only the handle is stored,
                // not the Icon object.
                if (value != null)
                {
                    *(int*)((nint)gardetra_print + 28) = (int)value.Handle.ToPointer();
                }
            }
        }

        public unsafe Bitmap PreviewBitmap 
        {
            set
            {
                // Each non-null set calls GetHbitmap, which makes a new GDI bitmap handle from the
                // Bitmap; that handle, not the Bitmap, is what offset 32 holds. Null is ignored.
                if (value != null)
                {
                    *(int*)((nint)gardetra_print + 32) = (int)value.GetHbitmap().ToPointer();
                }
            }
        }

        /// <summary>
        /// Flags is at offset 84 and RemoveFlags in the 4-byte slot after it, at 88, so each keeps
        /// its own value.
        /// </summary>
        public unsafe FlagEnums Flags 
        {
            get
            {
                // The getter reinterprets the four bytes as FlagEnums, so bits with no named
                // member come back unchanged.
                return *(FlagEnums*)((nint)gardetra_print + 84);
            }
            set
            {
                *(int*)((nint)gardetra_print + 84) = (int)value;
            }
        }

        public unsafe NoFlagEnums RemoveFlags
        {
            get
            {
                return *(NoFlagEnums*)((nint)gardetra_print + 88);
            }
            set
            {
                *(int*)((nint)gardetra_print + 88) = (int)value;
            }
        }

        /// <summary>
        /// The page and count fields from here on live in 16-bit slots. The setter keeps only the
        /// low 16 bits and the getter reads them unsigned, so 70000 reads back as 4464 and -1 reads
        /// back as 65535.
        /// </summary>
        public unsafe int CurrentPage
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 92));
            }
            set
            {
                *(short*)((nint)gardetra_print + 92) = (short)value;
            }
        }

        public unsafe int PreviewPage
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 94));
            }
            set
            {
                *(short*)((nint)gardetra_print + 94) = (short)value;
            }
        }

        public unsafe int TotalPages
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 96));
            }
            set
            {
                *(short*)((nint)gardetra_print + 96) = (short)value;
            }
        }

        /// <summary>
        /// Same 16-bit rule as CurrentPage: 65536 copies is stored and read back as 0.
        /// </summary>
        public unsafe int Copies
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 98));
            }
            set
            {
                *(short*)((nint)gardetra_print + 98) = (short)value;
            }
        }

        public unsafe int Collate
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 100));
            }
            set
            {
                *(short*)((nint)gardetra_print + 100) = (short)value;
            }
        }

        public unsafe bool Panel
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // The slot holds the inverse of the property. Setting true writes 0 and setting
                // false writes 1, and the getter returns true only for 0, so a zeroed block reads
                // as true and any nonzero value reads as false.
                return (*(short*)((nint)gardetra_print + 102) == 0);
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *(short*)((nint)gardetra_print + 102) = (short)(!value ? 1 : 0);
            }
        }

        /// <summary>
        /// Same 16-bit unsigned rule as CurrentPage, for Units through RipRes.
        /// </summary>
        public unsafe int Units 
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 104));
            }
            set
            {
                *(short*)((nint)gardetra_print + 104) = (short)value;
            }
        }

        public unsafe int PrinterRes
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 106));
            }
            set
            {
                *(short*)((nint)gardetra_print + 106) = (short)value;
            }
        }

        /// <summary>
        /// Values outside GardetraRipEnum are stored and returned as-is, with no range check.
        /// </summary>
        public unsafe GardetraRipEnum GARDETRARip
        {
            get
            {
                return (GardetraRipEnum)(*(ushort*)((nint)gardetra_print + 108));
            }
            set
            {
                *(short*)((nint)gardetra_print + 108) = (short)value;
            }
        }

        public unsafe int UnlockAspectRatio 
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 110));
            }
            set
            {
                *(short*)((nint)gardetra_print + 110) = (short)value;
            }
        }

        public unsafe int PrintQuality
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 112));
            }
            set
            {
                *(short*)((nint)gardetra_print + 112) = (short)value;
            }
        }

        public unsafe int PjlRes
        {
            get
            {
                return (ushort)(*(short*)((nint)gardetra_print + 114));
            }
            set
            {
                *(short*)((nint)gardetra_print + 114) = (short)value;
            }
        }

        public unsafe int RipRes
        {
            get 
            {
                return (ushort)(*(short*)((nint)gardetra_print + 116));
            }
            set
            {
                *(short*)((nint)gardetra_print + 116) = (short)value;
            }
        }

        /// <summary>
        /// Unlike the page fields, Gamma and Rotation are read as signed shorts, so negative values
        /// round-trip: -5 reads back as -5.
        /// </summary>
        public unsafe Int16 Gamma
        {
            get
            {
                return *(short*)((nint)gardetra_print + 136);
            }
            set
            {
                *(short*)((nint)gardetra_print + 136) = value;
            }
        }

        public unsafe Int16 Rotation
        {
            get
            {
                return *(short*)((nint)gardetra_print + 138);
            }
            set
            {
                *(short*)((nint)gardetra_print + 138) = value;
            }
        }

        /// <summary>
        /// The doubles start at offset 144 and follow in 8-byte steps up to AsymScaling at 216.
        /// </summary>
        public unsafe double ImageScaling
        {
            get 
            {
                return *(double*)((nint)gardetra_print + 144);
            }
            set
            {
                *(double*)((nint)gardetra_print + 144) = value;
            }
        }

        /// <summary>
        /// Stored as a double but exposed as int. The setter widens the value exactly, and the
        /// getter truncates toward zero, so a slot holding 2.9 reads as 2. To follows the same rule
        /// at offset 160.
        /// </summary>
        public unsafe int From
        {
            get
            {
                return (int)(*(double*)((nint)gardetra_print + 152));
            }
            set
            {
                *(double*)((nint)gardetra_print + 152) = value;
            }
        }

        public unsafe int To
        {
            get
            {
                return (int)(*(double*)((nint)gardetra_print + 160));
            }
            set
            {
                *(double*)((nint)gardetra_print + 160) = value;
            }
        }

        public unsafe double PicWidth
        {
            get
            {
                return *(double*)((nint)gardetra_print + 168);
            }
            set
            {
                *(double*)((nint)gardetra_print + 168) = value;
            }
        }

        public unsafe double PicHeight
        {
            get
            {
                return *(double*)((nint)gardetra_print + 176);
            }
            set
            {
                *(double*)((nint)gardetra_print + 176) = value;
            }
        }

        public unsafe double PaperWidth
        {
            get
            {
                return *(double*)((nint)gardetra_print + 184);
            }
            set
            {
                *(double*)((nint)gardetra_print + 184) = value;
            }
        }

        public unsafe double PaperHeight
        {
            get
            {
                return *(double*)((nint)gardetra_print + 192);
            }
            set
            {
                *(double*)((nint)gardetra_print + 192) = value;
            }
        }

        public unsafe double MarginLeft
        {
            get
            {
                return *(double*)((nint)gardetra_print + 200);
            }
            set
            {
                *(double*)((nint)gardetra_print + 200) = value;
            }
        }

        public unsafe double MarginTop
        {
            get
            {
                return *(double*)((nint)gardetra_print + 208);
            }
            set
            {
                *(double*)((nint)gardetra_print + 208) = value;
            }
        }

        public unsafe double AsymScaling
        {
            get
            {
                return *(double*)((nint)gardetra_print + 216);
            }
            set
            {
                *(double*)((nint)gardetra_print + 216) = value;
            }
        }

        public unsafe string DriverButtonWarning
        {
            get
            {
                // The getters copy UTF-16 text up to its terminator from the buffer whose address
                // sits in the slot. The setters go through StringToLPWString, so this object owns
                // every string buffer.
                return new string((char*)(*(int*)((nint)gardetra_print + 368)));
            }
            set
            {
                StringToLPWString(value, (char**)((nint)gardetra_print + 368));
            }
        }

        public unsafe string DriverWarning
        {
            get
            {
                return new string((char*)(*(int*)((nint)gardetra_print + 372)));
            }
            set
            {
                StringToLPWString(value, (char**)((nint)gardetra_print + 372));
            }
        }

        public unsafe string PrintFileName
        {
            get
            {
                return new string((char*)(*(int*)((nint)gardetra_print + 380)));
            }
            set
            {
                StringToLPWString(value, (char**)((nint)gardetra_print + 380));
            }
        }

        public unsafe string WindowTitle
        {
            get
            {
                return new string((char*)(*(int*)((nint)gardetra_print + 384)));
            }
            set
            {
                StringToLPWString(value, (char**)((nint)gardetra_print + 384));
            }
        }
        public unsafe string IniFileName
        {
            get
            {
                return new string((char*)(*(int*)((nint)gardetra_print + 388)));
            }
            set
            {
                StringToLPWString(value, (char**)((nint)gardetra_print + 388));
            }
        }

        public unsafe string WorkDirectory
        {
            get
            {
                return new string((char*)(*(int*)((nint)gardetra_print + 392)));
            }
            set
            {
                StringToLPWString(value, (char**)((nint)gardetra_print + 392));
            }
        }

        /// <summary>
        /// s_out points at a 4-byte slot in the block, which is read and written as a 32-bit
        /// address.
        /// </summary>
        unsafe private static void StringToLPWString(string s_in, char** s_out)
        {
            uint i;
            uint chars, bytes;

            // The old buffer is freed and the slot cleared first, so repeated sets do not leave
            // earlier buffers behind.
            if (*(int*)s_out != 0)
            {
                Module1.FreeMemory(* (int*)s_out);
                * (int*)s_out = 0;
            }
            // The count includes room for the terminator. A null input gives chars = 1 and a single
            // terminator, so it reads back as an empty string.
            chars = (uint)(s_in == null ? 0 : s_in.Length) + 1;
            
            // The byte count is two per char. Doubling is clamped to 0xFFFFFFFF when it would
            // overflow 32 bits; for example, "abc" gives chars = 4 and bytes = 8.
            if (chars <= 0x7fffffff)
            {
                bytes = chars << 1;
            }
            else
            {
                bytes = 0xffffffff;
            }

            // For "abc", the 8 bytes hold a, b and c at byte offsets 0, 2 and 4, and the
            // terminator at 6.
            char* ptr = (char*)Module1.AllocateMemory(bytes);

            // A null input skips the copy and stores a buffer holding only the terminator.
            if (s_in == null)
            {
                *(short*)ptr = 0;
                *(int*)s_out = (int)ptr;
            } 
            else
            {
                // The loop copies the string one char at a time, then writes the terminator at
                // index i, which equals Length.
                i = 0;
                if (0 < (uint)s_in.Length)
                {
                    do
                    {
                        *(char*)((nint)(i * 2) + (nint)ptr) = s_in[(int)i];
                        i = i + 1;
                    } while (i < (uint)s_in.Length);
                }
                *(short*)((nint)(i * 2) + (nint)ptr) = 0;
                *(int*)s_out = (int)ptr;
            }
        }

        /// <summary>
        /// Releases native memory only when disposing is true; with false nothing is freed.
        /// </summary>
        virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                unsafe
                {
                    free_gardetra_print();
                }
            }

            return;
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize runs after the release, so the runtime skips any finalization for
            // this object.
            GC.SuppressFinalize(this);

            return;
        }

        /// <summary>
        /// Shared by every instance: each constructor overwrites these with the same GardetraEngine
        /// functions, and the dialog and print methods call through them.
        /// </summary>
        unsafe static private GARDETRA_PRINT_FUNC gardetra_print_func_ = null;
        unsafe static private GARDETRA_START_DOC_FUNC gardetra_start_doc_func_ = null;
        unsafe static private GARDETRA_END_DOC_FUNC gardetra_end_doc_func_ = null;
        unsafe static private GARDETRA_START_PAGE_FUNC gardetra_start_page_func_ = null;
        unsafe static private GARDETRA_END_PAGE_FUNC gardetra_end_page_func_ = null;

        /// <summary>
        /// Allocates the native block, zeroed, and takes the engine's entry points into the shared
        /// slots.
        /// </summary>
        public unsafe Print()
        {
            gardetra_print = (GARDETRA_PRINT*)Module1.AllocateMemory((uint)sizeof(GARDETRA_PRINT));
            gardetra_print_func_ = GardetraEngine.gardetra_print;
            gardetra_start_doc_func_ = GardetraEngine.gardetra_start_doc;
            gardetra_end_doc_func_ = GardetraEngine.gardetra_end_doc;
            gardetra_start_page_func_ = GardetraEngine.gardetra_start_page;
            gardetra_end_page_func_ = GardetraEngine.gardetra_end_page;
        }

        /// <summary>
        /// Shows the engine's print dialog, which previews the page through PreviewDelegate. It
        /// returns true when the user chose to print.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ShowDialog()
        {
            // preview_page, bound to this instance, is passed as the engine's callback; a nonzero
            // engine result becomes true.
            return gardetra_print_func_(gardetra_print, preview_page) != 0;
        }

        // the engine's preview callback: the device context it put in HDC goes to PreviewDelegate
        unsafe private void preview_page(GARDETRA_PRINT* print, int page)
        {
            // With no handler set, nothing is drawn. Otherwise the Graphics comes from this
            // object's HDC slot and is disposed once the handler returns.
            if (PreviewDelegate != null)
            {
                Graphics g = Graphics;
                PreviewDelegate(g, page);
                g.Dispose();
            }
        }

        /// <summary>
        /// BeginPrint, BeginPage, EndPage and EndPrint each pass the block to the matching engine
        /// function; nothing here checks that they are called in start-document, page, end-document
        /// order.
        /// </summary>
        public unsafe void BeginPrint()
        {
            gardetra_start_doc_func_(gardetra_print);
        }

        /// <summary>
        /// The engine starts a page and puts its device context in HDC, which Graphics then draws on.
        /// </summary>
        public unsafe void BeginPage()
        {
            gardetra_start_page_func_(gardetra_print);
        }

        public unsafe void EndPage()
        {
            gardetra_end_page_func_(gardetra_print);
        }

        public unsafe void EndPrint()
        {
            gardetra_end_doc_func_(gardetra_print);
        }
    }
}
