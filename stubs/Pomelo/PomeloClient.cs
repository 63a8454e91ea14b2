// Stands in for the pomelo Unity client over socket.io (pomeloUnityClient.PomeloClient).
// It reaches no server: init reports a socket error and then the socket closed, and nothing is
// ever answered, so the game's online mode ends in its own restart prompt.
using System;
using SimpleJson;

namespace pomeloUnityClient
{
	public class PomeloClient
	{
		public event EventHandler OnSocketClosed;
		public event EventHandler OnSocketReConnectioned;
		public event EventHandler<SocketIOClient.ErrorEventArgs> OnSocketError;

		private readonly string url;

		public PomeloClient(string url)
		{
			this.url = url;
		}

		public void init()
		{
			if (OnSocketError != null) {
				OnSocketError(this, new SocketIOClient.ErrorEventArgs("no server is reachable at " + url));
			}
			if (OnSocketClosed != null) {
				OnSocketClosed(this, EventArgs.Empty);
			}
		}

		// The socket is closed: requests, notifies and event handlers get no answer.
		public void request(string route, JsonObject msg, Action<JsonObject> action)
		{
		}

		public void notify(string route, JsonObject msg)
		{
		}

		public void On(string eventName, Action<JsonObject> action)
		{
		}

		public void disconnect()
		{
		}
	}
}
