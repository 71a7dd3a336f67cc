/*
 * Immutable result of one purchase attempt. It holds a success flag and the product concerned,
 * which is null for the Android failure path.
 */
namespace Shop.IAP
{
    public class PurchaseStatus
    {


        public PurchaseStatus(bool isSuccesfull, IAPInfo iAP)
       
        {
            IsSuccesfull = isSuccesfull;
            IAP = iAP;
        }

        public bool IsSuccesfull { get; private set; }
        public IAPInfo IAP { get; private set; }
    }
}
