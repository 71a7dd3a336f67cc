/*
 * Carries the store data for one product: its id, title, raw price and display price. The second
 * constructor builds that data from a Google SKU.
 */
using System;
using Prime31;

namespace Shop.IAP
{
    public class IAPInfo
    {
        public IAPInfo(string productIdentifier, string title, string price, string formattedPrice)
        {
            ProductIdentifier = productIdentifier;
            Title = title;
            Price = price;
            FormattedPrice = formattedPrice;
        }

        /// <summary>
        /// The display price comes from the micro-unit amount: for example, 1990000 divided by
        /// 10000 gives 199, rounding leaves 199, and dividing by 100 gives 1.99, so the result is
        /// "1.99 USD" when the currency code is USD.
        /// </summary>
        public IAPInfo(GoogleSkuInfo product)
            : this (
                product.productId,
                product.title,
                product.price,
                string.Format("{0} {1}", Math.Round((double)(product.priceAmountMicros / 10000), 2) / 100.0, product.priceCurrencyCode)
            )
        {

        }

        public string ProductIdentifier
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public string Price
        {
            get;
            set;
        }

        public string FormattedPrice
        {
            get;
            set;
        }

        public override string ToString()
        {
            return string.Format("[IAPInfo: ProductIdentifier={0}, Title={1}, FormattedPrice={2}]", ProductIdentifier, Title, FormattedPrice);
        }
    }
}
