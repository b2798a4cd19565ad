// Stand-in for the app store's in-app billing (the game's Purchaser), which can't be had here:
// every purchase answers "not paid" and onPurchaseComplete is not called, unless a test's own
// code sets answersPaid.
using System;

namespace MineTo
{
    public class Purchaser
    {
        public static Purchaser instance = new Purchaser();

        /// <summary>One price per product, matching Global's list of cash rewards.</summary>
        public static string[] kPrices = { "$0.99", "$4.99", "$6.99", "$19.99", "$39.99", "$59.99" };

        public Action<int> onPurchaseComplete;

        /// <summary>Default false; only a test's own code sets it, to make purchases answer paid.</summary>
        public bool answersPaid;

        public static void BuyProduct(int index)
        {
            if (!instance.answersPaid)
            {
                Console.WriteLine("Purchase: product " + index + " was not paid");
                return;
            }
            Console.WriteLine("Purchase: product " + index + " paid");
            if (instance.onPurchaseComplete != null)
            {
                instance.onPurchaseComplete(index);
            }
        }
    }
}
