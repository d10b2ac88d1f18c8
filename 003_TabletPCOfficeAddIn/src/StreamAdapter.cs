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

    public StreamAdapter(Stream stream)
    {
        this.stream = stream;
    }

    public void Clone(out IStream ppstm)
    {
        // The clone wraps the same Stream object, so the two adapters share one position rather
        // than having independent seek pointers.
        ppstm = new StreamAdapter(stream);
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
        // Marshal.WriteInt64 dereferences pcbRead without a null check, so a caller passing a null
        // pointer for the count fails here. Stream.Read may return fewer than cb bytes, and 0 at
        // end of stream.
        System.Runtime.InteropServices.Marshal.WriteInt64(pcbRead, (Int64)stream.Read(pv, 0, cb));
    }

    public void Revert()
    {
        throw new NotImplementedException();
    }

    public void Seek(Int64 dlibMove, int dwOrigin, IntPtr plibNewPosition)
    {
        Int64 temp = 0;

        // The current position is written before the switch, so an unknown origin or an
        // out-of-range target still reports where the stream already is.
        System.Runtime.InteropServices.Marshal.WriteInt64(plibNewPosition, stream.Position);
        switch (dwOrigin)
        {
            case STREAM_SEEK_SET: temp = dlibMove; break;
            case STREAM_SEEK_CUR: temp = stream.Position + dlibMove; break;
            case STREAM_SEEK_END: temp = stream.Length + dlibMove; break;
            default: return;
        }
        // A target equal to Length, past the end or negative is ignored, and the position stays
        // unchanged. Seeking to 0 on an empty stream is ignored as well.
        if (temp >= 0L && temp < stream.Length)
        {
            stream.Position = temp;
            System.Runtime.InteropServices.Marshal.WriteInt64(plibNewPosition, stream.Position);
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
        // The written count is zeroed first, so it reads 0 rather than a stale value if
        // stream.Write throws.
        System.Runtime.InteropServices.Marshal.WriteInt64(pcbWritten, 0);
        stream.Write(pv, 0, cb);
        System.Runtime.InteropServices.Marshal.WriteInt64(pcbWritten, (Int64)cb);
    }
}
