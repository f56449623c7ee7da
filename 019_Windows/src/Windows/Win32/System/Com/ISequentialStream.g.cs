namespace Windows.Win32.System.Com;

/// <summary>
/// Sequential read and write of a stream object. Read and Write keep their HRESULT (S_FALSE is a
/// success that means fewer bytes than asked).
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/objidl/nn-objidl-isequentialstream"/>
[global::System.Runtime.InteropServices.Guid("0C733A30-2A1C-11CE-ADE5-00AA0044773D")]
[global::System.Runtime.InteropServices.Marshalling.GeneratedComInterface]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal unsafe partial interface ISequentialStream
{
    [global::System.Runtime.InteropServices.PreserveSig]
    unsafe global::Windows.Win32.Foundation.HRESULT Read(void* pv, uint cb, [global::System.Runtime.InteropServices.Optional] uint* pcbRead);

    [global::System.Runtime.InteropServices.PreserveSig]
    unsafe global::Windows.Win32.Foundation.HRESULT Write(void* pv, uint cb, [global::System.Runtime.InteropServices.Optional] uint* pcbWritten);
}
