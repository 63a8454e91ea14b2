/// <summary>
/// Callback that receives a file name string and a byte array.
/// </summary>
public delegate void OnCompelteLoadDelegate(string strFile, byte[] bytes);
