// Stand-in for the Mentalis ProxySocket library (Org.Mentalis.Network.ProxySocket): a Socket whose
// Connect(host, port) goes through a SOCKS5 proxy (no authentication) when ProxyType is Socks5.
// Holds the library's HandShakeComplete and ProxyTypes too (src/Org/Mentalis/.../ProxySocket.cs is left out of the build).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

namespace Org.Mentalis.Network.ProxySocket {
	/// <summary> Represents the method that will be called when the SOCKS handhake procedure is complete. </summary>
	internal delegate void HandShakeComplete(Exception error);

	/// <summary> Defines types of proxies that the proxysocket class can use. </summary>
	public enum ProxyTypes {
		None,
		Socks4,
		Socks5
	}

	public class ProxySocket : Socket {
		public ProxySocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
			: base(addressFamily, socketType, protocolType) {
		}

		public ProxyTypes ProxyType { get; set; }

		public IPEndPoint ProxyEndPoint { get; set; }

		// A failed connection is logged and leaves the socket closed (Connected false).
		public new void Connect(string host, int port) {
			if (ProxyType != ProxyTypes.Socks5) {
				base.Connect(host, port);
				return;
			}
			try {
				base.Connect(ProxyEndPoint);
				Send(new byte[] { 5, 1, 0 });
				byte[] reply = ReadFully(2);
				if (reply[0] != 5 || reply[1] != 0)
					throw new ProtocolViolationException("SOCKS5 proxy refused the no-authentication method");
				byte[] address;
				IPAddress ip;
				if (IPAddress.TryParse(host, out ip)) {
					address = ip.GetAddressBytes();
				} else {
					byte[] name = Encoding.ASCII.GetBytes(host);
					address = new byte[name.Length + 1];
					address[0] = (byte)name.Length;
					name.CopyTo(address, 1);
				}
				byte[] request = new byte[6 + address.Length];
				request[0] = 5;
				request[1] = 1;
				request[3] = ip == null ? (byte)3 : ip.AddressFamily == AddressFamily.InterNetworkV6 ? (byte)4 : (byte)1;
				address.CopyTo(request, 4);
				request[request.Length - 2] = (byte)(port >> 8);
				request[request.Length - 1] = (byte)port;
				Send(request);
				reply = ReadFully(4);
				if (reply[1] != 0)
					throw new ProtocolViolationException("SOCKS5 CONNECT to " + host + ":" + port + " failed, reply " + reply[1]);
				int rest = reply[3] == 1 ? 4 : reply[3] == 4 ? 16 : ReadFully(1)[0];
				ReadFully(rest + 2);
			} catch (Exception e) {
				Debug.LogError("ProxySocket: " + e.Message);
				Close();
			}
		}

		private byte[] ReadFully(int count) {
			byte[] buffer = new byte[count];
			for (int got = 0; got < count; ) {
				int n = Receive(buffer, got, count - got, SocketFlags.None);
				if (n == 0)
					throw new SocketException((int)SocketError.ConnectionReset);
				got += n;
			}
			return buffer;
		}
	}
}
