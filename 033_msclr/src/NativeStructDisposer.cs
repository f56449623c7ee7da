/*
 * Frees a native instance of this four-byte struct by passing its pointer to
 * Module1.DeleteStructDisposer.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeStructDisposer
{
    public static unsafe void ReleaseInstance(NativeStructDisposer* instance)
    {
        Module1.DeleteStructDisposer(instance);
    }
}
