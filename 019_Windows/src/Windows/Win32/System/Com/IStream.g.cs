namespace Windows.Win32.System.Com;

/// <summary>
/// A stream object with a seek pointer; the methods after ISequentialStream's, in vtable order.
/// Failures other than in Read and Write come back as exceptions.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/objidl/nn-objidl-istream"/>
[global::System.Runtime.InteropServices.Guid("0000000C-0000-0000-C000-000000000046")]
[global::System.Runtime.InteropServices.Marshalling.GeneratedComInterface]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal unsafe partial interface IStream : ISequentialStream
{
    unsafe void Seek(long dlibMove, global::System.IO.SeekOrigin dwOrigin, [global::System.Runtime.InteropServices.Optional] ulong* plibNewPosition);

    void SetSize(ulong libNewSize);

    unsafe void CopyTo(IStream pstm, ulong cb, [global::System.Runtime.InteropServices.Optional] ulong* pcbRead, [global::System.Runtime.InteropServices.Optional] ulong* pcbWritten);

    void Commit(uint grfCommitFlags);

    void Revert();

    void LockRegion(ulong libOffset, ulong cb, uint dwLockType);

    void UnlockRegion(ulong libOffset, ulong cb, uint dwLockType);

    unsafe void Stat(STATSTG* pstatstg, STATFLAG grfStatFlag);

    void Clone(out IStream ppstm);
}
