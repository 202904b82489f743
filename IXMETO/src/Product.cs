/*
 * Plain data record for a store item: its SKU, SKU type, title, description and price text.
 */
namespace IXMETO
{
	public class Product
	{
		public Product()
		{
		}

		public string Sku;
		public string SkuType;
		public string Title;
		public string Description;
		public string Price;
	}
}
