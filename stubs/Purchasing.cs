// Stand-in for Unity IAP's IAPButton: a click asks the store; the stand-in store answers every purchase
// unpaid. Only test code may assign a paying IStore.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public interface IStore { bool Purchase(string productId); }

    public class UnpaidStore : IStore
    {
        public bool Purchase(string productId) { return false; }
    }

    public class IAPButton : MonoBehaviour
    {
        public static IStore Store = new UnpaidStore();

        public string productId;
        public UnityEvent onPurchaseComplete = new UnityEvent();
        public UnityEvent onPurchaseFailed = new UnityEvent();

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(Buy);
        }

        void Buy()
        {
            if (Store.Purchase(productId))
            {
                Debug.Log("Purchase complete: " + productId);
                onPurchaseComplete.Invoke();
            }
            else
            {
                Debug.Log("Purchase failed: " + productId + " (unpaid)");
                onPurchaseFailed.Invoke();
            }
        }
    }
}
