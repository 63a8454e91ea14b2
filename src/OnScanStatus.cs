using Pathfinding;

/// <summary>Signature for the OnScanStatus event</summary>
public delegate void OnScanStatus(Progress progress);
