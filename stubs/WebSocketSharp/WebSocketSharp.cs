// Stands in for the parts of websocket-sharp that src/WebSocketSharp/WebSocketException.cs uses:
// CloseStatusCode and the message of a code (Ext.GetMessage).
namespace WebSocketSharp
{
	public enum CloseStatusCode : ushort
	{
		Abnormal = 1006,
	}

	public static class Ext
	{
		public static string GetMessage(this CloseStatusCode code)
		{
			return code == CloseStatusCode.Abnormal ? "The connection was closed abnormally." : string.Empty;
		}
	}
}
