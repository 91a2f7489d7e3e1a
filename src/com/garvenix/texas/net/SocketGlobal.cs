/*
 * Keeps one TCP connection to the game server, optionally through a SOCKS5 proxy, and turns
 * outgoing Hashtables into framed MessagePack packets and incoming bytes back into Hashtables. The
 * path is init, then initSocket (through reconnect) to connect, then sendData or Send to write
 * frames. The first successful Send starts a receive loop that reassembles frames in a shared
 * stream and pushes decoded tables to DataGlobal's queue. Connection state is shared through
 * static flags and DataGlobal.isDisconnected, which the connect, send and receive callbacks all
 * update.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Org.Mentalis.Network.ProxySocket;
using com.garvenix.texas.ui.scene;

namespace com.garvenix.texas.net
{
    public class SocketGlobal : MonoBehaviour
    {
        /// <summary>
        /// Set while a receive callback is decoding frames, so an overlapping callback only appends
        /// its bytes and returns.
        /// </summary>
        private static bool isDataLock = false;
        /// <summary>
        /// True once the receive loop has been started; Send starts it on the first frame after
        /// each connect, and receive errors or reconnect clear it.
        /// </summary>
        private static bool isStart = false;
        private static bool isConnecting = false;
        private static int timeoutCount = 10;
        private static System.Threading.ManualResetEvent TimeoutObject = new System.Threading.ManualResetEvent(false);
        private static SocketGlobal _instance;
        private static ProxySocket socket = null;
        private static int connectCount = 0;
        /// <summary>
        /// Accumulates raw received bytes until whole frames can be cut off the front; recvPosition
        /// is where the next chunk is written.
        /// </summary>
        private static MemoryStream recvStream = null;
        private static byte[] recvBuffer;
        private static long recvPosition = 0;

        private static MessagePack msgpack;
        private void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(_instance.gameObject);
        }

        /// <summary>
        /// Replaces the packer on every call, but only the first call resets debug to an empty
        /// string, which turns on the receive trace that recvCallback and readData append to.
        /// </summary>
        public static void init(MessagePack m)
        {
            msgpack = m;
            if (_init == false)
            {
                Debug.Log("Socket init!");
                debug = string.Empty;
                _init = true;
            }
            else
            {
                Debug.Log("Socket inited!");
            }
        }


        public static bool isConnected
        {
            get
            {
                return socket != null && socket.Connected;
            }
        }

        /// <summary>
        /// Refuses while a connect is pending. Otherwise it drops the old socket, clears isStart so
        /// the next Send restarts receiving, and empties the DataGlobal queue before connecting
        /// again.
        /// </summary>
        public static bool reconnect()
        {
            if (isConnecting)
            {
                Debug.Log("reconnect but connecting:");
                return false;
            }
            else
            {
                Debug.Log("reconnecting");
                if (socket != null)
                {
                    socket.Close();
                    socket = null;
                }
                isStart = false;
                isConnecting = true;
                DataGlobal.resetQueue();
                initSocket();
                return true;
            }
        }

        static void resetTimeout()
        {
            timeoutCount = 10;
        }

        /// <summary>
        /// Returns false without sending when DataGlobal reports a disconnect. Otherwise it stores
        /// subType under "t" and returns true, even if Send then drops the frame because the socket
        /// is not connected.
        /// </summary>
        public static bool sendData(CMDType cmd, int subType, Hashtable data = null)
        {
            if (DataGlobal.isDisconnected)
            {
                return false;
            }
            else
            {
                if (data == null)
                {
                    data = new Hashtable();
                }
                data["t"] = subType;
                SocketGlobal.Send(cmd, data);
                return true;
            }
        }
        public static string debug;
        public static int test;
        static bool _init = false;

        /// <summary>
        /// 创建socket连接并返回该连接
        /// </summary>
        /// <returns></returns>
        public static Socket initSocket()
        {
            string Host = PConfigs.SOCKET_IP;
            int Port = PConfigs.SOCKET_PORT;
            // Receive buffers are rebuilt on each connect, so bytes left from an earlier
            // connection never join new frames.
            recvBuffer = new byte[20480];
            recvStream = new MemoryStream();
            recvPosition = 0;
            Debug.Log("CONNECT IP" + Host + ":" + Port);
            IPAddress[] IPInfo = Dns.GetHostAddresses(Host);
            // Only the first resolved address is used.
            IPAddress IPaddress = IPInfo[0];
            // 判断ip类型
            bool IPIsV6 = (IPaddress.AddressFamily == AddressFamily.InterNetworkV6);
            // IPv6 is chosen only when the host resolves to IPv6 and no proxy is set; with a proxy
            // the socket is always IPv4.
            socket = new Org.Mentalis.Network.ProxySocket.ProxySocket(IPIsV6 && PublishConfig.GetProxy == null ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.ProxyType = Org.Mentalis.Network.ProxySocket.ProxyTypes.None; //默认不用代理
            if (PublishConfig.GetProxy != null)
            {
                socket.ProxyEndPoint = new IPEndPoint(System.Net.IPAddress.Parse(PublishConfig.GetProxy.host), PublishConfig.GetProxy.portSocket);
                socket.ProxyType = Org.Mentalis.Network.ProxySocket.ProxyTypes.Socks5;
                DataGlobal.isDisconnected = true;
                isConnecting = true;
                // With a proxy, a blocking Connect runs on a background thread. The link counts as
                // disconnected and connecting until that thread finishes, and only a successful
                // connect clears the disconnected flag.
                new System.Threading.Thread(() =>
                {
                    Debug.LogError("begin connect!" + Host + Port);
                    try
                    {
                        socket.Connect(Host,Port);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                    }
                    if (socket.Connected)
                    {
                        DataGlobal.isDisconnected = false;
                    }
                    isConnecting = false;
                    Debug.LogError("connect!" + socket.Connected);
                }){IsBackground = true}.Start();
            }
            else
            {
              // Without a proxy the connect is asynchronous and connectCallback sets the state.
              socket.BeginConnect(IPaddress, Port, new AsyncCallback(connectCallback), socket);
            }
            return socket;
        }

        /// <summary>
        /// Coroutine version of the blocking connect; it yields once after Connect returns.
        /// </summary>
        private static IEnumerator onConnect(string Host, int Port)
        {
            socket.Connect(Host, Port);
            if (socket.Connected)
            {
                DataGlobal.isDisconnected = false;
                isConnecting = false;
            }
            Debug.LogError("connect!" + socket.Connected);
            yield return 1;
        }

        /// <summary>
        /// Clears the connecting flag and signals TimeoutObject whatever the outcome. EndConnect is
        /// wrapped in try/catch only on the failure branch, where it is expected to throw.
        /// </summary>
        private static void connectCallback(System.IAsyncResult asyncConnect)
        {

            isConnecting = false;
            TimeoutObject.Set();
            connectCount = 0;
            if (!socket.Connected)
            {
                Debug.Log("not connected");
                DataGlobal.isDisconnected = true;
                try
                {
                    socket.EndConnect(asyncConnect);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
            else
            {
                Debug.Log("connected!");
                DataGlobal.isDisconnected = false;
                socket.EndConnect(asyncConnect);
            }
            resetTimeout();
        }

        public static void Send(CMDType cmd, Hashtable ht)
        {
            Send((int)cmd, ht);
        }

        /// <summary>
        /// Each frame is a 2-byte big-endian length counting every byte after that field, then a
        /// 2-byte cmd, two zero 4-byte fields, then the packed body. A 20-byte body gives length 30
        /// (0x00 0x1E), and 32 bytes go on the wire.
        /// </summary>
        public static void Send(int cmd, Hashtable ht)
        {
            if (socket == null || (socket != null && !socket.Connected))
            {
                Debug.Log("disconnected!");
                // A failure during a pending connect does not mark the link disconnected, so the
                // connect's own outcome decides.
                if (!isConnecting)
                {
                    DataGlobal.isDisconnected = true;
                }
                return;
            }
            if (ht != null)
            {
                ht["version"] = PConfigs.getInstance().getVersion();
                ht["channel"] = PublishConfig.CHANNEL;
            }
            System.IO.MemoryStream ms = new System.IO.MemoryStream(128);
            // The packer returns the bytes as comma-separated decimal text, which is converted
            // back to bytes here.
            string output = (string)msgpack.pack(ht, true); ;
            if (output != null)
            {
                string[] outputArr = output.Split(',');
                Byte[] data = new Byte[outputArr.Length];
                for (int i = 0, c = outputArr.Length; i < c; i++)
                {
                    data[i] = Convert.ToByte(Convert.ToUInt32(outputArr[i]));
                }

                ms.Write(ConvertIntToByteArray16(10 + data.Length), 0, 2);
                ms.Write(ConvertIntToByteArray16(cmd), 0, 2);
                ms.Write(ConvertIntToByteArray32(0), 0, 4);
                ms.Write(ConvertIntToByteArray32(0), 0, 4);
                ms.Write(data, 0, data.Length);

                // GetBuffer may be longer than the written data, so the send length is given
                // explicitly as 12 + body.
                Byte[] binaryData = ms.GetBuffer();

                socket.BeginSend(binaryData, 0, 12 + data.Length, SocketFlags.None, new AsyncCallback(sendCallback), socket);
                if (!isStart)
                {
                    isStart = true;
                    startReceive();
                }
            }
            else
            {
                print("error!");
            }
        }

        private static void sendCallback(System.IAsyncResult asyncConnect)
        {
            try
            {
                int send = socket.EndSend(asyncConnect);
                Debug.Log("sendCallback: sent" + send);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        private static void startReceive()
        {
            socket.BeginReceive(recvBuffer, 0, recvBuffer.Length, SocketFlags.None, new AsyncCallback(recvCallback), null);
        }

        /// <summary>
        /// Appends each chunk to recvStream, decodes up to 10 complete frames per callback and
        /// queues them, then starts the next receive. A zero-byte read or an exception marks the
        /// link disconnected and ends the loop.
        /// </summary>
        private static void recvCallback(System.IAsyncResult asyncConnect)
        {
            int receive;
            try
            {
                receive = socket.EndReceive(asyncConnect);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                isStart = false;
                DataGlobal.isDisconnected = true;
                return;
            }
            print("recv len:" + receive);
            if (debug != null)
            {
                debug = debug + " [recv]:" + receive;
            }
            if (receive == 0)
            {
                isStart = false;
                Debug.Log("Disconnected" + socket.Connected);
                DataGlobal.isDisconnected = true;
                return;
            }
            recvStream.Position = recvPosition;
            recvStream.Write(recvBuffer, 0, receive);
            recvPosition += receive;
            // While another callback is decoding, this one returns after appending, without
            // decoding or starting a new receive.
            if (isDataLock)
                return;
            isDataLock = true;
            int decompressTime = 10;//最多10个
            // Frames beyond the tenth stay buffered and are decoded on the next callback.
            while (isDataRecvComplete() && decompressTime-- > 0)
            {
                byte[] readdata = readData();
                Hashtable recvht = parseData(readdata);
                DataGlobal.QueuePush(recvht);
            }
            isDataLock = false;
            startReceive();
        }

        /// <summary>
        /// A frame is complete when the stream holds its 2 length bytes plus len more. With len 30,
        /// at least 32 bytes are needed.
        /// </summary>
        private static bool isDataRecvComplete()
        {
            if (recvStream != null && recvStream.Length > 2)
            {
                recvStream.Position = 0;
                int head1 = recvStream.ReadByte();
                int head2 = recvStream.ReadByte();
                int len = (head1 << 8) + head2;

                if (recvStream.Length >= (len + 2))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Cuts the first frame out of recvStream and returns it without its length prefix. The
        /// remaining bytes move to the front, and recvPosition is set to their count. With 40 bytes
        /// buffered and len 30, it returns 30 bytes and leaves 8.
        /// </summary>
        private static byte[] readData()
        {

            recvStream.Position = 0;
            recvStream.Position = 0;
            int head1 = recvStream.ReadByte();
            int head2 = recvStream.ReadByte();
            int len = (head1 << 8) + head2;
            if (head1 == -1 || head2 == -1)
            {
                return new byte[0];
            }
            if (debug != null)
            {
                debug = debug + " [head]:" + head1 + " " + head2;
            }
            byte[] ms = recvStream.ToArray();
            byte[] dataBuffer = new byte[len];
            Array.Copy(ms, 2, dataBuffer, 0, len);
            recvStream.Position = 0;
            recvStream.SetLength(0);
            recvStream.Write(ms, len + 2, ms.Length - len - 2);
            recvPosition = recvStream.Length;
            return dataBuffer;
        }

        static Hashtable unpack(byte[] data)
        {
            Hashtable ht = (Hashtable)msgpack.unpack(data);
            return ht;
        }

        public static string uncode(String str)
        {
            String outStr = String.Empty;
            var reg = new System.Text.RegularExpressions.Regex("(?i)\\\\u([0-9a-f]{4})");
            outStr = reg.Replace(str, m1 => ((Char)Convert.ToInt32(m1.Groups[1].Value, 16)).ToString());
            return outStr;
        }

        /// <summary>
        /// The frame must hold at least the 10 header bytes after the length. cmd comes from the
        /// first two big-endian bytes, and sendID and recvID are always reported as 0. The input
        /// array is zeroed once the body is copied out.
        /// </summary>
        private static Hashtable parseData(byte[] data)
        {
            if (data == null || data.Length < 10)
            {
                Debug.LogError("parse data empty!");
                return new Hashtable();
            }
            long cmd = (data[0] << 8) + data[1];
            long sendID = 0;
            long recvID = 0;
            byte[] packdata = new byte[data.Length - 10];
            Array.Copy(data, 10, packdata, 0, data.Length - 10);

            Array.Clear(data, 0, data.Length);
            // 解码
            Hashtable recvht = unpack(packdata);
            // A body that unpacks to null yields an empty table, so the queue never receives null
            // from here.
            if (recvht != null)
            {
                recvht.Add("cmd", cmd);
                recvht.Add("sendID", sendID);
                recvht.Add("recvID", recvID);
            }
            else
            {
                recvht = new Hashtable();
                Debug.LogError("parse data empty!");
            }
            return recvht;
        }

        /// <summary>
        /// Hex dump of at most lens bytes to the Unity log.
        /// </summary>
        private static void printByteArray(byte[] data, int lens = 99999)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
            for (int i = 0, len = Mathf.Min(data.Length, lens); i < len; i++)
            {
                sb.Append(data[i].ToString("X2") + " ");
            }
            print(sb.ToString());
        }

        /// <summary>
        /// Writes the low 16 bits of m big-endian into the first two bytes of a 4-byte array;
        /// callers write only those two. For 30 it gives 0x00 0x1E, and higher bits are dropped.
        /// </summary>
        static byte[] ConvertIntToByteArray16(int m)
        {
            byte[] arrayOfByte = new byte[4];
            for (int i = 0; i < 2; i++)
            {
                int offset = 16 - (i + 1) * 8;
                arrayOfByte[i] = (byte)((m >> offset) & 0xFF);
            }
            return arrayOfByte;
        }

        /// <summary>
        /// Big-endian 4-byte encoding of m.
        /// </summary>
        static byte[] ConvertIntToByteArray32(int m)
        {
            byte[] arrayOfByte = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                int offset = 32 - (i + 1) * 8;
                arrayOfByte[i] = (byte)((m >> offset) & 0xFF);
            }
            return arrayOfByte;
        }

        public static SocketGlobal Instance
        {
            get { return _instance; }
        }
    }
}
