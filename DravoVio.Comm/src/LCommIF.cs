namespace DravoVio.Comm
{
    /// <summary>
    /// Trạng thái kết nối
    /// </summary>
    public enum ConnState
    {
        NotConnect,     // chưa kết nối
        Connected,      // đã kết nối
        Transmitting,   // đang gửi dữ liệu
        Transmitted,    // đã gửi dữ liệu xong chuẩn bị nhận
        Receiving,      // đang nhận dữ liệu
        Received,       // đã nhận dữ liệu xong
        Free,           // bỏ trống
        CONNECTED = Connected,          // name the Modbus devices use
        DISCONNECTED = NotConnect,      // name the Modbus devices use
    }

    /// <summary>
    /// Interface xử lí giao tiếp
    /// </summary>
    public interface LCommIF
    {
        // số bytes gửi và nhận
        int SendLen
        {
            get;
            set;
        }

        int RecvLen
        {
            get;
            set;
        }

        // bộ đệm gửi và nhận
        byte[] SendBuf
        {
            get;
            set;
        }

        byte[] RecvBuf
        {
            get;
            set;
        }

        bool OpenConnect();     // kết nối
        void CloseConnect();    // đóng kết nói
        void SendMsg();         // gửi dữ liệu
        void RecvMsg();         // nhậnd dữ liệu, dùng cho tiến trình nhận xử lý
    }
}
