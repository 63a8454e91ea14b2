/*
 * Declares an Obstacle subtype that adds no members of its own.
 */
using UnityEngine;

public class ObstacleLushGrass : Obstacle {
}
