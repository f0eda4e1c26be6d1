// Stands in for ESCPOS_NET's printers (ESCPOS_NET.BasePrinter, SerialPrinter), which are not served here.
// Only the members the ticket printer calls. SerialPrinter opens the named serial port through
// System.IO.Ports and writes the ESC/POS bytes to it as they come.
using System.IO.Ports;

namespace ESCPOS_NET;

public abstract class BasePrinter : IDisposable
{
    private bool _disposed;

    protected abstract Stream Writer { get; }

    public virtual void Write(params byte[][] arrays)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        foreach (var bytes in arrays)
        {
            Writer.Write(bytes, 0, bytes.Length);
        }
        Writer.Flush();
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
}

public class SerialPrinter : BasePrinter
{
    private readonly SerialPort _port;

    /// <summary>Opens <paramref name="portName"/> (COM3, /dev/ttyUSB0, ...) at <paramref name="baudRate"/>, 8N1.</summary>
    public SerialPrinter(string portName, int baudRate)
    {
        _port = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One)
        {
            Handshake = Handshake.None,
            WriteTimeout = 5000
        };
        _port.Open();
    }

    protected override Stream Writer => _port.BaseStream;

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Close drains what is still in the port's output buffer before releasing it.
            _port.Close();
            _port.Dispose();
        }
    }
}
