// Stands in for PackageSocket, the outside TCP helper NetworkMgr uses: [2-byte big-endian length][payload] frames, callbacks raised in Update.
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;

public class PackageSocket
{
    public delegate void ConnectCallback(bool connected);
    public delegate void RecviveCallback(byte[] data, int start, int length);
    public delegate void DisconnectCallback(SocketError socketError, PackageSocketError packageSocketError);

    public event ConnectCallback OnConnect;
    public event RecviveCallback OnRecvive;
    public event DisconnectCallback OnDisconnect;

    // The current connection; only the main thread sets it. Callbacks of an older one are dropped.
    private Socket _socket;
    private readonly ConcurrentQueue<Tuple<Socket, Action>> _callbacks = new ConcurrentQueue<Tuple<Socket, Action>>();

    /// <summary>
    /// Connects and receives on a thread of its own; the result comes through OnConnect in Update.
    /// </summary>
    public void Connect(string ip, int port)
    {
        Close();
        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        _socket = socket;
        new Thread(() => Run(socket, ip, port)) { IsBackground = true }.Start();
    }

    private void Run(Socket socket, string ip, int port)
    {
        try
        {
            socket.Connect(ip, port);
        }
        catch (Exception)
        {
            Post(socket, () => OnConnect?.Invoke(false));
            return;
        }
        Post(socket, () => OnConnect?.Invoke(true));
        byte[] head = new byte[2];
        try
        {
            while (ReadFull(socket, head, 2))
            {
                int length = head[0] << 8 | head[1];
                byte[] data = new byte[length];
                if (!ReadFull(socket, data, length))
                {
                    break;
                }
                Post(socket, () => OnRecvive?.Invoke(data, 0, length));
            }
            PostDisconnect(socket, SocketError.Success, PackageSocketError.SocketShutdown);
        }
        catch (SocketException e)
        {
            PostDisconnect(socket, e.SocketErrorCode, PackageSocketError.None);
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private static bool ReadFull(Socket socket, byte[] buf, int count)
    {
        for (int read = 0; read < count; )
        {
            int n = socket.Receive(buf, read, count - read, SocketFlags.None);
            if (n == 0)
            {
                return false;
            }
            read += n;
        }
        return true;
    }

    private void Post(Socket socket, Action callback)
    {
        _callbacks.Enqueue(Tuple.Create(socket, callback));
    }

    // A disconnect ends the connection, so nothing queued after it is raised.
    private void PostDisconnect(Socket socket, SocketError socketError, PackageSocketError error)
    {
        Post(socket, () =>
        {
            Close();
            OnDisconnect?.Invoke(socketError, error);
        });
    }

    /// <summary>
    /// Sends one frame holding buf[start..start+length).
    /// </summary>
    public void Send(byte[] buf, int start, int length)
    {
        Socket socket = _socket;
        if (socket == null)
        {
            return;
        }
        byte[] frame = new byte[length + 2];
        frame[0] = (byte)(length >> 8);
        frame[1] = (byte)length;
        Buffer.BlockCopy(buf, start, frame, 2, length);
        try
        {
            socket.Send(frame);
        }
        catch (SocketException e)
        {
            PostDisconnect(socket, e.SocketErrorCode, PackageSocketError.None);
        }
    }

    /// <summary>
    /// Raises the queued callbacks of the current connection; call it from the main thread.
    /// </summary>
    public void Update()
    {
        Tuple<Socket, Action> callback;
        while (_callbacks.TryDequeue(out callback))
        {
            if (callback.Item1 == _socket)
            {
                callback.Item2();
            }
        }
    }

    public void Close()
    {
        if (_socket != null)
        {
            _socket.Close();
            _socket = null;
        }
    }

    public void Reset()
    {
        Close();
        _callbacks.Clear();
    }
}
