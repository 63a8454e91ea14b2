/*
 * Delegate type taking an id, a progress value, and a bool-result callback.
 */
using UnityEngine;
using System;

namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
