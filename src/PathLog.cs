/// <summary>
/// Path logging levels: none, normal, heavy, in-game, or errors only.
/// </summary>
public enum PathLog {
  None,
  Normal,
  Heavy,
  InGame,
  OnlyErrors
}
