using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

// The following class implements the IStream interface.
// This interface represents a byte stream and enables Stream objects supported 
// by compound files to behave like byte arrays in memory
// (similar to the IO.MemoryStream class)
// the interop assembly for the type library that defines the Istream interface is the System.Runtime.InteropServices.ComTypes Namespace namespace.
// ref: http://msdn.microsoft.com/en-us/library/system.runtime.interopservices.comtypes.istream.aspx
class StreamAdapter : IStream
{
    private const int STREAM_SEEK_SET = 0;
    private const int STREAM_SEEK_CUR = 1;
    private const int STREAM_SEEK_END = 2;
    private const int STREAM_STATFLAG_NONAME = 1;

    private Stream stream;
    // This adapter's own seek pointer; the stream's position is set from it for each call.
    private Int64 position;

    public StreamAdapter(Stream stream)
    {
        this.stream = stream;
        this.position = stream.Position;
    }

    public void Clone(out IStream ppstm)
    {
        // The clone wraps the same Stream object, so the two adapters share the bytes, and it
        // starts at this adapter's position with a seek pointer of its own.
        ppstm = new StreamAdapter(stream) { position = this.position };
    }

    public void Commit(int grfCommitFlags)
    {
        // flush compound stream to disk
        stream.Flush();
    }

    // unsupported.
    public void CopyTo(IStream pstm, Int64 cb, IntPtr pcbRead, IntPtr pcbWritten)
    {
    }

    public void LockRegion(long libOffset, long cb, int dwLockType)
    {
        throw new NotImplementedException();
    }

    public void Read(byte[] pv, int cb, IntPtr pcbRead)
    {
        // The count is a 32-bit ULONG, written only when the caller passed a pointer for it.
        // Stream.Read may return fewer than cb bytes, and 0 at end of stream.
        stream.Position = position;
        int read = stream.Read(pv, 0, cb);
        position = stream.Position;
        if (pcbRead != IntPtr.Zero)
            System.Runtime.InteropServices.Marshal.WriteInt32(pcbRead, read);
    }

    public void Revert()
    {
        throw new NotImplementedException();
    }

    public void Seek(Int64 dlibMove, int dwOrigin, IntPtr plibNewPosition)
    {
        Int64 newPosition = 0;

        // The current position is written before the switch, so an unknown origin or an
        // out-of-range target still reports where the stream already is. A null pointer asks for
        // no report.
        if (plibNewPosition != IntPtr.Zero)
            System.Runtime.InteropServices.Marshal.WriteInt64(plibNewPosition, position);
        switch (dwOrigin)
        {
            case STREAM_SEEK_SET: newPosition = dlibMove; break;
            case STREAM_SEEK_CUR: newPosition = position + dlibMove; break;
            case STREAM_SEEK_END: newPosition = stream.Length + dlibMove; break;
            default: return;
        }
        // A target past the end or negative is ignored, and the position stays unchanged; the end
        // itself is where writes append.
        if (newPosition >= 0L && newPosition <= stream.Length)
        {
            position = newPosition;
            if (plibNewPosition != IntPtr.Zero)
                System.Runtime.InteropServices.Marshal.WriteInt64(plibNewPosition, position);
        }
    }

    public void SetSize(Int64 libNewSize)
    {
        stream.SetLength(libNewSize);
    }

    public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
    {
        pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
        pstatstg.cbSize = stream.Length;

        // With the no-name flag set, only cbSize is filled in and pwcsName stays null.
        if ((grfStatFlag & STREAM_STATFLAG_NONAME) != 0)
            return;

        pstatstg.pwcsName = stream.ToString();
    }

    public void UnlockRegion(long libOffset, long cb, int dwLockType)
    {
        throw new NotImplementedException();
    }

    public void Write(byte[] pv, int cb, IntPtr pcbWritten)
    {
        // The written count, a 32-bit ULONG the caller may leave out, is zeroed first, so it
        // reads 0 rather than a stale value if stream.Write throws.
        if (pcbWritten != IntPtr.Zero)
            System.Runtime.InteropServices.Marshal.WriteInt32(pcbWritten, 0);
        stream.Position = position;
        stream.Write(pv, 0, cb);
        position = stream.Position;
        if (pcbWritten != IntPtr.Zero)
            System.Runtime.InteropServices.Marshal.WriteInt32(pcbWritten, cb);
    }
}
