/// <summary>Signature for OnPreScan and similar events</summary>
public delegate void OnScanDelegate(AstarPath script);
