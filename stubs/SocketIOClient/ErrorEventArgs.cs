// Stands in for the socket.io client's error event arguments (SocketIOClient.ErrorEventArgs).
using System;

namespace SocketIOClient
{
	public class ErrorEventArgs : EventArgs
	{
		public string Message { get; private set; }

		public ErrorEventArgs(string message)
		{
			Message = message;
		}
	}
}
