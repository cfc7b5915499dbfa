/// <summary>
/// Reason a socket connection ended, from none to a receive failure.
/// </summary>
public enum PackageSocketError
{
    None,               //没有错误导致断开;
    SocketShutdown,     //服务器断开连接;
    RecviveBufferNotEnough,  //接收缓冲区不够;
    RecviveTimeout      //接收超时;
}
