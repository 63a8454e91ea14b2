/*
 * Counts down a mm:ss timer on a label and ends the game as lost when it reaches zero; totalTime
 * counts the ticks since the last SetTime.
 */
using UnityEngine;

public class PlayTime : MonoBehaviour {
	static string STR_TIME_FORMAT = "{0:00}:{1:00}";
	
	public UILabel lblTime;

	private int mm;
	private int ss;
	
	private int totalTime;
	
	public int GetTime() {
		return mm * 60 + ss;
	}
	public int GetTotalSec() {
		return totalTime;
	}

	/// <summary>
	/// Splits seconds into minutes and seconds, so 125 gives 02:05. Negative input only stops the
	/// timer and resets the tick count.
	/// </summary>
	public void SetTime(int newSecond) {
		totalTime = 0;

		CancelInvoke();
		if (newSecond >= 0) {
			mm = newSecond / 60;
			ss = newSecond % 60;
			lblTime.text = string.Format(STR_TIME_FORMAT, mm, ss);
		}
	}

	public void StopTime() {
		CancelInvoke("TimeTick");
	}
	public void StartTimeTick() {
		CancelInvoke("TimeTick");
		// The first tick comes after one second, then one every 1.2 seconds.
		InvokeRepeating("TimeTick", 1, 1.2f);
	}

	private void TimeTick() {
		if (ss > 0) {
			ss--;
		}
		else if (mm > 0) {
			mm--;
			ss = 59;
		}
		else {
			CancelInvoke();
			GS.m.gameManager.LostGame(false, false);
			lblTime.text = "00:00";
			return;
		}

		lblTime.text = string.Format(STR_TIME_FORMAT, mm, ss);
		totalTime++;
	}
}
