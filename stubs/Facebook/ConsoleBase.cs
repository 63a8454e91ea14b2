// Stands in for ConsoleBase, the example base class of the Facebook SDK for Unity that FBHandler
// derives from: a status line, the last response, and a callback that records it.
using UnityEngine;

public class ConsoleBase : MonoBehaviour
{
	protected string status = "Ready";
	protected string lastResponse = "";

	protected virtual void Callback(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error)) {
			lastResponse = "Error Response:\n" + result.Error;
		}
		else {
			lastResponse = "Success Response:\n" + result.Text;
		}
	}
}
