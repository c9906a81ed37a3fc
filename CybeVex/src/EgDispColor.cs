/*
 * Declares a COM-visible class with a fixed GUID and ProgID but no members.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Display;

namespace CybeVex
{
    [Guid("d12b0b27-57aa-4404-92e6-45033dcce194")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CybeVex.EgDispColor")]
    public class EgDispColor
    {
    }
}
