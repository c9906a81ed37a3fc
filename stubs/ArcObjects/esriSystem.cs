// Stand-in for the ESRI ArcObjects library ESRI.ArcGIS.esriSystem, which can't be had here.
// Only the members that the parts call, with plain in-memory behaviour written from their callers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.esriSystem
{
    public enum esriExtensionState
    {
        esriESEnabled = 1,
        esriESDisabled = 2,
        esriESUnavailable = 4
    }

    public enum esriUnits
    {
        esriFeet = 3,
        esriMeters = 9,
        esriDecimalDegrees = 11
    }

    public interface IUID
    {
        object Value { get; set; }
        int SubType { get; set; }
    }

    public interface UID : IUID
    {
    }

    /// <summary>
    /// A class or extension id: a "{guid}" or a ProgID.
    /// </summary>
    public class UIDClass : UID
    {
        public object Value { get; set; }
        public int SubType { get; set; }
    }

    public interface IExtension
    {
        string Name { get; }
        void Startup(ref object initializationData);
        void Shutdown();
    }

    public interface IExtensionConfig
    {
        string ProductName { get; }
        string Description { get; }
        esriExtensionState State { get; set; }
    }

    public interface IVariantStream
    {
        object Read();
        void Write(object value);
    }

    public interface IPersistVariant
    {
        UID ID { get; }
        void Load(IVariantStream Stream);
        void Save(IVariantStream Stream);
    }

    public interface IArray
    {
        int Count { get; }
        object get_Element(int index);
        void Add(object unk);
        void RemoveAll();
    }

    public class ArrayClass : IArray
    {
        private readonly List<object> m_items = new List<object>();

        public int Count { get { return m_items.Count; } }
        public object get_Element(int index) { return m_items[index]; }
        public void Add(object unk) { m_items.Add(unk); }
        public void RemoveAll() { m_items.Clear(); }
    }

    public interface ITrackCancel
    {
        bool Continue();
        void Cancel();
        bool CancelOnClick { get; set; }
        bool CancelOnKeyPress { get; set; }
        object Progressor { get; set; }
    }

    /// <summary>
    /// Continue() is true until Cancel is called, by the user through a progress dialog.
    /// </summary>
    public class CancelTrackerClass : ITrackCancel
    {
        private bool m_bCancelled;

        public bool Continue() { return !m_bCancelled; }
        public void Cancel() { m_bCancelled = true; }
        public bool CancelOnClick { get; set; }
        public bool CancelOnKeyPress { get; set; }
        public object Progressor { get; set; }
    }

    public class CancelTracker : CancelTrackerClass
    {
    }

    public interface IStepProgressor
    {
        int MinRange { get; set; }
        int MaxRange { get; set; }
        int StepValue { get; set; }
        int Position { get; set; }
        string Message { get; set; }
        void Step();
        void Show();
        void Hide();
    }

    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Base of the stand-in objects that the parts release with Marshal.ReleaseComObject, as they
    /// would a COM object (features, style gallery objects, document streams). Mono's
    /// ReleaseComObject accepts only its own COM wrappers, so before the first such object is made
    /// the stand-in registers with the runtime a check that takes these objects as COM objects too.
    /// </summary>
    public abstract class ComObject
    {
        static ComObject()
        {
            ComRelease.Register();
        }
    }

    internal static class ComRelease
    {
        [DllImport("__Internal")]
        private static extern void mono_add_internal_call(string name, IntPtr method);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private delegate bool IsComObjectCall(IntPtr obj);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ReleaseCall(IntPtr obj);

        private static readonly IsComObjectCall s_isComObject = IsComObject;
        private static readonly ReleaseCall s_release = Release;

        public static void Register()
        {
            try
            {
                mono_add_internal_call("System.Runtime.InteropServices.Marshal::IsComObject",
                                       Marshal.GetFunctionPointerForDelegate(s_isComObject));
                mono_add_internal_call("System.Runtime.InteropServices.Marshal::ReleaseComObjectInternal",
                                       Marshal.GetFunctionPointerForDelegate(s_release));
            }
            catch (Exception)
            {
                // Not running on Mono: the runtime's own check stays.
            }
        }

        // The runtime passes the object itself.
        private static bool IsComObject(IntPtr obj)
        {
            object o = System.Runtime.CompilerServices.Unsafe.As<IntPtr, object>(ref obj);
            return o is ComObject || (System.Runtime.Remoting.RemotingServices.IsTransparentProxy(o) &&
                   System.Runtime.Remoting.RemotingServices.GetRealProxy(o).GetType().FullName == "Mono.Interop.ComInteropProxy");
        }

        private static int Release(IntPtr obj)
        {
            return 0;
        }
    }

    /// <summary>
    /// Paths as the parts write them, with backslashes, made usable on this system. A drive letter
    /// names a folder of that letter under the folder that ARCMAP_DRIVES names (the current folder
    /// when it is not set): C:\Temp is ARCMAP_DRIVES/C/Temp.
    /// </summary>
    public static class StubPath
    {
        public static string Normalize(string path)
        {
            if (path == null || System.IO.Path.DirectorySeparatorChar == '\\')
                return path;
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
                path = (Environment.GetEnvironmentVariable("ARCMAP_DRIVES") ?? ".") + "/" + path.Substring(0, 1) + path.Substring(2);
            return path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }
    }
}
