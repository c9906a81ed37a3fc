// Stand-in for the native side of the GARDETRA print engine, which can't be had here: the print block
// GARDETRA_PRINT that Print reads and writes at fixed offsets, and the types of the engine's entry
// points (GARDETRA_*_FUNC) that Print keeps in its shared slots.
using System.Runtime.InteropServices;

/// <summary>
/// The native print block, 400 bytes. Only the fields the stand-in engine reads or writes are named;
/// handles and string pointers sit in 4-byte slots (see Module1.AllocateMemory).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 400)]
internal struct GARDETRA_PRINT
{
    // the device context of the page or preview, as ESRI.ArcGIS.Carto.DeviceContexts numbers it
    [FieldOffset(20)] public int hdc;
    [FieldOffset(92)] public short current_page;
    [FieldOffset(184)] public double paper_width;
    [FieldOffset(192)] public double paper_height;
    // UTF-16 strings
    [FieldOffset(380)] public int print_file_name;
    [FieldOffset(384)] public int window_title;
    [FieldOffset(392)] public int work_directory;
}

/// <summary>
/// The print dialog: it previews the page through the callback and returns 1 on OK, 0 on cancel.
/// </summary>
internal unsafe delegate int GARDETRA_PRINT_FUNC(GARDETRA_PRINT* print, GARDETRA_PREVIEW_FUNC preview);

/// <summary>
/// Called by the dialog to draw the given page on the device context in the block's hdc.
/// </summary>
internal unsafe delegate void GARDETRA_PREVIEW_FUNC(GARDETRA_PRINT* print, int page);

internal unsafe delegate int GARDETRA_START_DOC_FUNC(GARDETRA_PRINT* print);
internal unsafe delegate int GARDETRA_END_DOC_FUNC(GARDETRA_PRINT* print);

/// <summary>
/// Starts a page and puts its device context in the block's hdc.
/// </summary>
internal unsafe delegate int GARDETRA_START_PAGE_FUNC(GARDETRA_PRINT* print);

/// <summary>
/// Ends the page and writes it out.
/// </summary>
internal unsafe delegate int GARDETRA_END_PAGE_FUNC(GARDETRA_PRINT* print);
