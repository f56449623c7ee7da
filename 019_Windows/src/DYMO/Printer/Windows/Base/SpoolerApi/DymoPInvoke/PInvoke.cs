/*
 * Lets callers pass strings and a DEVMODEW by reference to CreateDCW and ResetDCW. Each wrapper
 * pins its arguments with fixed and forwards the raw pointers to the generated Win32 bindings, so
 * the DEVMODEW is pinned only for the duration of the call.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;

namespace DYMO.Printer.Windows.Base.SpoolerApi.DymoPInvoke;

internal static class PInvoke
{
    internal static HDC CreateDCW([Optional] string pwszDriver, [Optional] string pwszDevice,
        [Optional] string pszPort, ref DEVMODEW pdm)
    {
        unsafe
        {
            // A null string pins as a null pointer, which is how an omitted optional driver,
            // device or port reaches the API.
            fixed (char* pPort = pszPort)
            fixed (char* pDevice = pwszDevice)
            fixed (char* pDriver = pwszDriver)
            fixed (DEVMODEW* p = &pdm)
            {
                return global::Windows.Win32.PInvoke.CreateDCW(pDriver, pDevice, pPort, p);
            }
        }
    }
    
    internal static HDC ResetDCW(HDC hdc, ref DEVMODEW lpdm)
    {
        unsafe
        {
            fixed (DEVMODEW* p = &lpdm)
            {
                return global::Windows.Win32.PInvoke.ResetDCW(hdc, p);
            }
        }
    }
}
