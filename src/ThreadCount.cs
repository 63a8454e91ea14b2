/** The number of threads to use when calculating paths.
*
* This will override the number of threads specified in the A* inspector.
 */
public enum ThreadCount {
  /** Automatic thread count based on CPU. */
  AutomaticLowLoad = -1,
  /** Automatic thread count based on CPU. */
  AutomaticHighLoad = -2,
  /// <summary>
  /// Automatic modes are negative, so only None through Eight equal a literal count.
  /// </summary>
  None = 0,
  /** Use 1 for single core computers */
  One = 1,
  /** Use 2 for dual core computers. */
  Two = 2,
  Three = 3,
  Four = 4,
  Five = 5,
  Six = 6,
  Seven = 7,
  Eight = 8
}
