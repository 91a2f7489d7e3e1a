/*
 * Opens a TCP connection on start, sends one framed login message, then reads framed replies in a
 * loop. Outgoing and incoming frames use one layout: a big-endian 2-byte length counting
 * everything after itself, a 2-byte type, two 4-byte integers, then a MessagePack body.
 * connectCallback builds and queues the login frame and only then starts the receive chain.
 * recvCallback appends bytes to recvStream and cuts out complete frames with isDataRecvComplete
 * and readData. parseData strips the 10 header bytes, and unpack appends the body as JSON text to
 * appendText.
 */
using UnityEngine;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using UnityEngine.UI;

public class Main : MonoBehaviour
{
	public Text text;
	Button button;
	Socket socket;
	MemoryStream recvStream;
	byte[] recvBuffer;
	/// <summary>
	/// Write offset into recvStream; readData resets it to the length of the leftover bytes so the
	/// next receive appends after them.
	/// </summary>
	long recvPosition;
	ArrayList socketData;
	MessagePack msgpack;
	string appendText;

	public GameObject Card;

	void Start(){
		string serverIp = "203.0.113.10";
		int serverPort = 8206;
		IPAddress[] addresses = Dns.GetHostAddresses(serverIp);
		IPAddress ip = addresses[0];
		socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		socket.BeginConnect(ip, serverPort, connectCallback, socket);

		// One socket read fills at most 2048 bytes; larger frames are assembled across several
		// callbacks in recvStream.
		recvBuffer = new byte[2048];
		recvStream = new MemoryStream();
		recvPosition = 0;

		socketData = new ArrayList();

		Bridge bridge = (Bridge)GetComponent ("Bridge");
		bridge.test ();

		MsgPack __msgpack = gameObject.GetComponent<MsgPack>();
		msgpack = __msgpack.getInstance();

		appendText = string.Empty;

		Debug.Log (uncode ("/u4e2d/u6587"));
	}

	void OnDestroy(){
		if(socket != null){
			socket.Close();
		}
	}

	void sendCallback(IAsyncResult asyncConnect){
		int sent = socket.EndSend(asyncConnect);
		Debug.Log("sendCallback: sent" + sent);
	}

	void connectCallback(IAsyncResult asyncConnect){
		try{
			socket.EndConnect(asyncConnect);
		}catch(Exception e){
			Debug.Log("connect failed: " + e.Message);
			return;
		}
		Debug.Log("connected!");
		if(!socket.Connected){
			Debug.Log("businessComm clientSocket.Connected false");
		}
		
		MemoryStream stream = new MemoryStream(128);

		Hashtable data = new Hashtable();
		data.Add("t", 0);
		data.Add("d", "<DEVICE_ID>");
		data.Add("p", "<PASSWORD>");
		data.Add("c", "appstore");
		data.Add("v", "1.0.0");

		// The result is treated as comma-separated decimal byte values and turned back into a byte
		// array below; a null result skips both sending and receiving.
		string str = (string)msgpack.pack(data, true);
		if(str != null){
			//str有问题，有许多空格，需要手动删除
			string[] arr = str.Split(new char[]{','});
			byte[] bytes = new byte[arr.Length];
			for(int i = 0, len = arr.Length; i < len; i++){
				bytes[i] = Convert.ToByte(Convert.ToUInt32(arr[i]));
			}
			// The length field counts the 10 header bytes after it plus the body. For example, a
			// 20-byte body gives 30, and the whole frame is 32 bytes, matching the 12+bytes.Length
			// send count.
			stream.Write(ConvertIntToByteArray16(10 + bytes.Length), 0, 2);
			//在databuff=1时是用户登陆数据
			stream.Write(ConvertIntToByteArray16(1), 0, 2);
			//序列ID,序列号等
			stream.Write(ConvertIntToByteArray32(2), 0, 4);
			stream.Write(ConvertIntToByteArray32(3), 0, 4);
			stream.Write(bytes, 0, bytes.Length);

			// GetBuffer returns the stream's internal array, which can be longer than what was
			// written, so the send length is given explicitly.
			byte[] data1 = stream.GetBuffer();
		
			socket.BeginSend(data1, 0, 12+bytes.Length, SocketFlags.None, sendCallback, socket);

			// Receiving starts only after the login frame has been queued.
			startReceive();
		}
		else{
			print("error!");
		}
	}


	void startReceive(){
		socket.BeginReceive(recvBuffer, 0, recvBuffer.Length, SocketFlags.None, recvCallback, null);
	}
	void recvCallback(IAsyncResult asyncConnect){
		int recvLen;
		try{
			recvLen = socket.EndReceive(asyncConnect);
		}catch(Exception){
			// A failed receive ends the receive chain silently; no further BeginReceive is issued.
			return;
		}
		// Zero bytes means the peer closed the connection, so the chain stops here as well.
		if(recvLen <= 0){
			return;
		}
		recvStream.Position = recvPosition;
		recvStream.Write(recvBuffer, 0, recvLen);
		recvPosition += recvLen;
		//解析消息
		int maxLoop = 5;
		// At most five frames are parsed per callback; further complete frames stay buffered until
		// the next receive completes.
		while(isDataRecvComplete() && maxLoop-- > 0){
			byte[] data = readData();
			object obj = parseData(data);
			socketData.Add(obj);
		}

		startReceive();
	}
	//检验数据是否接收完成
	bool isDataRecvComplete(){
		// Needs more than 2 bytes before reading the length. With header bytes 0x00 0x1E the
		// length is 30, so a frame is complete once 32 bytes are buffered.
		if(recvStream != null && recvStream.Length > 2){
			recvStream.Position = 0;
			//Load the first 2 byte
			int highByte = recvStream.ReadByte();
			int lowByte = recvStream.ReadByte();
			//Recv a pack
			int netLen = (highByte<<8) + lowByte;
			if(recvStream.Length >= netLen + 2){
				return true;
			}
		}
		return false;
	}
	//读取完整的数据，读取一个数据集,stream的剩余数据重新排列
	byte[] readData(){
		recvStream.Position = 0;
		int highByte = recvStream.ReadByte();
		int lowByte = recvStream.ReadByte();
		int netLen = (highByte<<8) + lowByte;
		byte[] buff = recvStream.ToArray();
		byte[] data = new byte[netLen];
		Array.Copy(buff, 2, data, 0, netLen);
		//stream里面只保留之前的数据
		recvStream.Position = 0;
		recvStream.SetLength(0);
		// Bytes past this frame are written back to the start of the cleared stream; for example,
		// 40 buffered bytes with netLen 30 leave 8 for the next frame.
		recvStream.Write(buff, netLen+2, buff.Length-netLen-2);
		recvPosition = recvStream.Length;
		
		return data;
	}
	void unpack(byte[] data){
		Hashtable hs = (Hashtable)msgpack.unpack(data);
		// The decoded map is rendered as JSON, and its backslash-u escapes are turned back into
		// characters before appending.
		appendText = appendText + uncode(LitJson.JsonMapper.ToJson(hs).ToString());

	}

	public string uncode(string str){
		string outStr = string.Empty;
		Regex reg = new Regex(@"(?i)\\u([0-9a-f]{4})");
		outStr = reg.Replace(str, delegate(Match m1){return ((char)Convert.ToInt32(m1.Groups[1].Value,16)).ToString();});
		return outStr;
	}

	object parseData(byte[] data){
		// Skips the 2-byte type and the two 4-byte integers that follow the length field.
		byte[] byteBody = new byte[data.Length - 10];
		Array.Copy(data, 10, byteBody, 0, data.Length-10);
		Array.Clear(data, 0, data.Length);

		unpack(byteBody);

		// The returned object carries no data; decoded content only reaches appendText.
		object obj = new object();


		return obj;
	}


	void printByteArray(byte[] data, int lens = 99999){
		StringBuilder strBuilder = new StringBuilder(string.Empty);
		// Hex dump of the first lens bytes, or of the whole array when it is shorter.
		for(int i = 0, len = Mathf.Min(data.Length, lens); i < len; i++){
			strBuilder.Append(data[i].ToString("X2") + " ");
		}
		print(strBuilder.ToString());
	}

	/// <summary>
	/// 16位的网络包头转为字节序
	/// </summary>
	/// <param name="m"></param>
	/// <returns></returns>
	private byte[] ConvertIntToByteArray16(int m)
	{
		// Keeps only the low 16 bits, big-endian, in the first two slots of a 4-byte array, and
		// callers write just those two; for example, 300 gives 0x01 0x2C.
		byte[] arry = new byte[4];
		arry[0] = (byte)((m & 0xff00) >> 8);
		arry[1] = (byte)(m & 0x00ff);
		return arry;
	}
	//32位的序列ID
	private byte[] ConvertIntToByteArray32(int m)
	{
		// Big-endian split with the most significant byte first; for example, 258 gives 00 00 01
		// 02.
		byte[] arry = new byte[4];
		arry[0] = (byte)((m >> 24) & 0xff);
		arry[1] = (byte)((m & 0x00ff0000) >> 16);
		arry[2] = (byte)((m & 0x0000ff00) >> 8);
		arry[3] = (byte)(m & 0x000000ff);
		return arry;
	}
	
	void onClick(){
		Application.LoadLevel("test");
	}
}
