// Stands in for ESCPOS_NET's utilities (ESCPOS_NET.Utilities), which are not served here: joining the
// command byte arrays that the emitter builds. Only the members the ticket printer calls.
namespace ESCPOS_NET.Utilities;

public class ByteArrayBuilder
{
    private readonly List<byte> _bytes = new();

    public ByteArrayBuilder Append(byte[]? bytes)
    {
        if (bytes != null)
        {
            _bytes.AddRange(bytes);
        }
        return this;
    }

    public byte[] ToArray() => _bytes.ToArray();
}

public static class ByteSplicer
{
    public static byte[] Combine(params byte[]?[] arrays)
    {
        var builder = new ByteArrayBuilder();
        foreach (var array in arrays)
        {
            builder.Append(array);
        }
        return builder.ToArray();
    }
}
