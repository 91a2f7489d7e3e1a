using System;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

namespace Org.Mentalis.Network.ProxySocket {
	#region HandShakeComplete delegate
	/// <summary> Represents the method that will be called when the SOCKS handhake procedure is complete. </summary>
	internal delegate void HandShakeComplete(Exception error);
	#endregion

	/// <summary> Defines types of proxies that the proxysocket class can use. </summary>
	public enum ProxyTypes {
		/// <summary>No proxy, direct connection to the server.</summary>
		None,
		/// <summary>The connection is made via a SOCKS4 or SOCKS4a proxy server.</summary>
		Socks4,
		/// <summary>The connection is made via a SOCKS5 proxy server.</summary>
		Socks5
	}
}
