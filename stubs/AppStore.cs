// Stand-in for the app store's in-app purchases. There is no store here: every purchase answers
// unpaid. Only a test's own call to SetAnswerForTest can make it answer paid.
using System.Collections.Generic;

public static class AppStore
{
	static bool paid;
	public static readonly List<string> requests = new List<string>();
	public static void SetAnswerForTest(bool answerPaid) { paid = answerPaid; }
	/// <summary>Asks to buy a product; true only when it was paid for.</summary>
	public static bool Purchase(string productId)
	{
		requests.Add(productId);
		return paid;
	}
}
