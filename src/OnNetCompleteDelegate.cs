/// <summary>
/// Callback signature that receives a single eNETCODE value.
/// </summary>
public delegate void OnNetCompleteDelegate(eNETCODE netCode);
